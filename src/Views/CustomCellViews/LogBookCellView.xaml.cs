/*
 * Shows a log-book entry as a Frame whose title, description and date are bindable string
 * properties, each defaulting to empty and binding two-way unless a binding says otherwise. The
 * constructor loads the XAML layout and points its inner content at the view itself, so inner
 * controls read these properties while the frame keeps its container's binding context.
 */
using Xamarin.Forms;

namespace BralaRa.Views.CustomCellViews
{
    public partial class LogBookCellView : Frame
    {
        /// <summary>
        /// The callback copies the new value through the CLR setter; the two properties below do
        /// the same.
        /// </summary>
        public static readonly BindableProperty LogBookTitleProperty = BindableProperty.Create("LogBookTitle", typeof(string), typeof(LogBookCellView), string.Empty, BindingMode.TwoWay,
           propertyChanged: (b, o, n) =>
           {
               var view = b as LogBookCellView;
               view.LogBookTitle = (string)n;
           });

        public static readonly BindableProperty LogBookDescriptionProperty = BindableProperty.Create("LogBookDescription", typeof(string), typeof(LogBookCellView), string.Empty, BindingMode.TwoWay,
            propertyChanged: (b, o, n) =>
            {
                var view = b as LogBookCellView;
                view.LogBookDescription = (string)n;
            });

        /// <summary>
        /// The date is held as text, so any formatting happens before it is bound.
        /// </summary>
        public static readonly BindableProperty LogBookDateProperty = BindableProperty.Create("LogBookDate", typeof(string), typeof(LogBookCellView), string.Empty, BindingMode.TwoWay,
            propertyChanged: (b, o, n) =>
            {
                var view = b as LogBookCellView;
                view.LogBookDate = (string)n;
            });

        public LogBookCellView()
        {
            // This must run first because it builds the XAML tree that sets Content, which the
            // next line dereferences.
            InitializeComponent();
            Content.BindingContext = this;
        }

        public string LogBookTitle
        {
            get { return (string)GetValue(LogBookTitleProperty); }
            set { SetValue(LogBookTitleProperty, value); }
        }

        public string LogBookDescription
        {
            get { return (string)GetValue(LogBookDescriptionProperty); }
            set { SetValue(LogBookDescriptionProperty, value); }
        }



        public string LogBookDate
        {
            get { return (string)GetValue(LogBookDateProperty); }
            set { SetValue(LogBookDateProperty, value); }
        }


    }
}
