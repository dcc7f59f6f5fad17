/*
 * A Frame-based card that exposes seven string bindable properties for its XAML content to
 * display. The constructor points the inner content's bindings at the view itself, while the frame
 * keeps the binding context it inherits from its parent. A consumer can therefore bind these
 * properties to an item's data. Each value is stored in the bindable-property system and read back
 * through its CLR wrapper.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Views.CustomCellViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AllAlertsMenuCellView : Frame
    {
        public AllAlertsMenuCellView()
        {
            // Content is created by the XAML load, so it must run before Content is touched on the
            // next line.
            InitializeComponent();
            // Only the inner content is bound to this view, so XAML bindings inside the card
            // resolve against Title, Description and the rest. The frame's own BindingContext
            // still comes from its parent.
            Content.BindingContext = this;
        }

        /// <summary>
        /// All seven properties share this shape: string type, an empty-string default, and TwoWay
        /// as the default mode. A binding that sets no mode therefore also pushes changes back to
        /// its source. The callback hands the new value to the matching CLR setter.
        /// </summary>
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(
            nameof(Title), typeof(string), typeof(AllAlertsMenuCellView), string.Empty, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((AllAlertsMenuCellView)bindable).Title = (string)newValue);

        public static readonly BindableProperty DescriptionProperty = BindableProperty.Create(
            nameof(Description), typeof(string), typeof(AllAlertsMenuCellView), string.Empty, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((AllAlertsMenuCellView)bindable).Description = (string)newValue);

        public static readonly BindableProperty TriggeredDateProperty = BindableProperty.Create(
            nameof(TriggeredDate), typeof(string), typeof(AllAlertsMenuCellView), string.Empty, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((AllAlertsMenuCellView)bindable).TriggeredDate = (string)newValue);

        public static readonly BindableProperty AlertImageSourceProperty = BindableProperty.Create(
            nameof(AlertImageSource), typeof(string), typeof(AllAlertsMenuCellView), string.Empty, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((AllAlertsMenuCellView)bindable).AlertImageSource = (string)newValue);

        public static readonly BindableProperty NetworkNameProperty = BindableProperty.Create(
            nameof(NetworkName), typeof(string), typeof(AllAlertsMenuCellView), string.Empty, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((AllAlertsMenuCellView)bindable).NetworkName = (string)newValue);

        public static readonly BindableProperty SensorDetailsProperty = BindableProperty.Create(
            nameof(SensorDetails), typeof(string), typeof(AllAlertsMenuCellView), string.Empty, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((AllAlertsMenuCellView)bindable).SensorDetails = (string)newValue);

        public static readonly BindableProperty ProcessDetailsProperty = BindableProperty.Create(
            nameof(ProcessDetails), typeof(string), typeof(AllAlertsMenuCellView), string.Empty, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((AllAlertsMenuCellView)bindable).ProcessDetails = (string)newValue);

        /// <summary>
        /// The getter returns the empty-string default until a value or binding sets it, so readers
        /// do not see null for an unset title.
        /// </summary>
        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public string Description
        {
            get => (string)GetValue(DescriptionProperty);
            set => SetValue(DescriptionProperty, value);
        }

        public string TriggeredDate
        {
            get => (string)GetValue(TriggeredDateProperty);
            set => SetValue(TriggeredDateProperty, value);
        }

        public string AlertImageSource
        {
            get => (string)GetValue(AlertImageSourceProperty);
            set => SetValue(AlertImageSourceProperty, value);
        }

        public string NetworkName
        {
            get => (string)GetValue(NetworkNameProperty);
            set => SetValue(NetworkNameProperty, value);
        }

        public string SensorDetails
        {
            get => (string)GetValue(SensorDetailsProperty);
            set => SetValue(SensorDetailsProperty, value);
        }

        /// <summary>
        /// This is the last wrapper, and like the others it only reads and writes
        /// ProcessDetailsProperty, with no further logic.
        /// </summary>
        public string ProcessDetails
        {
            get => (string)GetValue(ProcessDetailsProperty);
            set => SetValue(ProcessDetailsProperty, value);
        }
    }
}
