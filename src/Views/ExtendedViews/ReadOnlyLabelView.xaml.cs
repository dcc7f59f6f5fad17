/*
 * A captioned read-only value with an optional right-hand image. Its inner layout binds to this
 * view, while bindings the page sets on the view keep the page's context.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Views.ExtendedViews
{
    /// <summary>
    /// A caption with a mark (such as the mandatory icon) over a read-only value; the read-only
    /// counterpart of LabelEntryView.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReadOnlyLabelView : ContentView
    {
        public ReadOnlyLabelView()
        {
            InitializeComponent();
            Content.BindingContext = this;
        }

        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(ReadOnlyLabelView), string.Empty);
        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }

        /// <summary>
        /// Binds TwoWay by default, unlike LabelText on LabelReadOnlyView, which keeps the default
        /// one-way mode.
        /// </summary>
        public static readonly BindableProperty LabelTextProperty =
            BindableProperty.Create(nameof(LabelText), typeof(string), typeof(ReadOnlyLabelView), string.Empty, BindingMode.TwoWay);
        public string LabelText { get => (string)GetValue(LabelTextProperty); set => SetValue(LabelTextProperty, value); }

        /// <summary>
        /// RightImage has no default; an unset image stays null.
        /// </summary>
        public static readonly BindableProperty RightImageProperty =
            BindableProperty.Create(nameof(RightImage), typeof(ImageSource), typeof(ReadOnlyLabelView));
        public ImageSource RightImage { get => (ImageSource)GetValue(RightImageProperty); set => SetValue(RightImageProperty, value); }
    }
}
