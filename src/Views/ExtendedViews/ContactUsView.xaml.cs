/*
 * Carries one contact entry as four bindable properties for the XAML to show. The code-behind
 * wires no handler of its own, so the tap on the address is set up in the XAML, and the view only
 * passes the values through. The inner content binds to this view, so bindings the page puts on
 * the view stay in the page's context.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Views.ExtendedViews
{
    /// <summary>
    /// One contact channel: an icon, a caption and the address; tapping the address runs
    /// LabelCommand (with the address as its parameter).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactUsView : ContentView
    {
        public ContactUsView()
        {
            InitializeComponent();
            // Binding just the content lets the XAML read Title, Image, LabelText and LabelCommand
            // here without taking over the view's own binding context.
            Content.BindingContext = this;
        }

        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(ContactUsView), string.Empty);
        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }

        /// <summary>
        /// Image has no default and starts null until the page sets it. The text properties start
        /// as empty strings.
        /// </summary>
        public static readonly BindableProperty ImageProperty =
            BindableProperty.Create(nameof(Image), typeof(ImageSource), typeof(ContactUsView));
        public ImageSource Image { get => (ImageSource)GetValue(ImageProperty); set => SetValue(ImageProperty, value); }

        public static readonly BindableProperty LabelTextProperty =
            BindableProperty.Create(nameof(LabelText), typeof(string), typeof(ContactUsView), string.Empty);
        public string LabelText { get => (string)GetValue(LabelTextProperty); set => SetValue(LabelTextProperty, value); }

        /// <summary>
        /// Has no default, so until the page binds a command the property holds null.
        /// </summary>
        public static readonly BindableProperty LabelCommandProperty =
            BindableProperty.Create(nameof(LabelCommand), typeof(ICommand), typeof(ContactUsView));
        public ICommand LabelCommand { get => (ICommand)GetValue(LabelCommandProperty); set => SetValue(LabelCommandProperty, value); }
    }
}
