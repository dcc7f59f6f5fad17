/*
 * A card-style frame that shows a title, description and date, each held as a two-way bindable
 * string that defaults to empty. The constructor points the inner content's bindings at the view
 * itself, so a parent sets these properties and the view's XAML reads them.
 */
using Xamarin.Forms;

namespace BralaRa.Views.CustomCellViews
{
    public partial class SuggestionMaintenanceCellView : Frame
    {
        public SuggestionMaintenanceCellView()
        {
            InitializeComponent();

            // Binding the inner content to this view, not the inherited context, lets its XAML
            // bind to Title, Description and Date. The frame's own BindingContext stays whatever
            // its parent supplies.
            this.Content.BindingContext = this;
        }

        /// <summary>
        /// Each change callback casts the owner and writes the new string back through the matching
        /// property setter.
        /// </summary>
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create("Title", typeof(string), typeof(SuggestionMaintenanceCellView), string.Empty, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((SuggestionMaintenanceCellView)b).Title = (string)n);

        public static readonly BindableProperty DescriptionProperty =
            BindableProperty.Create("Description", typeof(string), typeof(SuggestionMaintenanceCellView), string.Empty, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((SuggestionMaintenanceCellView)b).Description = (string)n);

        public static readonly BindableProperty DateProperty =
            BindableProperty.Create("Date", typeof(string), typeof(SuggestionMaintenanceCellView), string.Empty, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((SuggestionMaintenanceCellView)b).Date = (string)n);

        /// <summary>
        /// These are wrappers over the bindable store. Values set here reach bound XAML and, since
        /// the default mode is two-way, also a bound source.
        /// </summary>
        public string Title
        {
            set
            {
                SetValue(TitleProperty, value);
            }
            get
            {
                return (string)GetValue(TitleProperty);
            }
        }

        public string Description
        {
            set
            {
                SetValue(DescriptionProperty, value);
            }
            get
            {
                return (string)GetValue(DescriptionProperty);
            }
        }

        public string Date
        {
            set
            {
                SetValue(DateProperty, value);
            }
            get
            {
                return (string)GetValue(DateProperty);
            }
        }
    }
}
