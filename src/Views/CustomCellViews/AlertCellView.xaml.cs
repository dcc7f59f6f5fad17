/*
 * A Frame-based cell view exposes four string bindable properties (title, description, triggered
 * date and image source) for its XAML content to bind to. The constructor points the content's
 * bindings at the view itself. The Frame's own BindingContext is left to the surrounding list or
 * page. Each property defaults to an empty string and binds two-way unless a binding says
 * otherwise.
 */
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Views.CustomCellViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlertCellView : Frame
    {
        public AlertCellView()
        {
            InitializeComponent();
            
            // Only Content gets this context, so bindings set on the Frame by callers still
            // resolve against the outer item. This must follow InitializeComponent, which builds
            // Content.
            Content.BindingContext = this;
        }

        /// <summary>
        /// The callback writes the new value back through the setter. SetValue ignores an equal
        /// value, so this does not loop.
        /// </summary>
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string),
            typeof(AlertCellView), string.Empty, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((AlertCellView) b).Title = (string) n);

        public string Title
        {
            get => (string) GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public static readonly BindableProperty DescriptionProperty = BindableProperty.Create(nameof(Description),
            typeof(string),
            typeof(AlertCellView), string.Empty, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((AlertCellView) b).Description = (string) n);

        public string Description
        {
            get => (string) GetValue(DescriptionProperty);
            set => SetValue(DescriptionProperty, value);
        }

        public static readonly BindableProperty TriggreddateProperty = BindableProperty.Create(nameof(Triggreddate),
            typeof(string),
            typeof(AlertCellView), string.Empty, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((AlertCellView) b).Triggreddate = (string) n);

        public string Triggreddate
        {
            get => (string) GetValue(TriggreddateProperty);
            set => SetValue(TriggreddateProperty, value);
        }

        /// <summary>
        /// Same pattern as TitleProperty, but holding a string rather than an ImageSource.
        /// </summary>
        public static readonly BindableProperty AlertImageSourceProperty = BindableProperty.Create(nameof(AlertImageSource),
            typeof(string),
            typeof(AlertCellView), string.Empty, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((AlertCellView) b).AlertImageSource = (string) n);

        public string AlertImageSource
        {
            get => (string) GetValue(AlertImageSourceProperty);
            set => SetValue(AlertImageSourceProperty, value);
        }
    }
}
