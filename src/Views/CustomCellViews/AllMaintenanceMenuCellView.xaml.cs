/*
 * Defines a Frame-based maintenance entry view that shows five text values: title, description,
 * who performed it, when, and network and controller name. Each value is a string bindable
 * property defaulting to empty with one-way binding. Its inner content binds to the view itself,
 * so the controls declared in XAML read these properties directly, while the Frame keeps the
 * binding context it inherits for the bindings that set them.
 */
using Xamarin.Forms;

namespace BralaRa.Views.CustomCellViews
{
    public partial class AllMaintenanceMenuCellView : Frame
    {
        public AllMaintenanceMenuCellView()
        {
            // Builds the XAML-declared content, so Content only exists after this call and the
            // next line depends on running after it.
            InitializeComponent();
            // Only the inner content is pointed at this view; the Frame's own BindingContext is
            // left to inheritance, so bindings placed on this view from outside still resolve
            // against the item they were given.
            this.Content.BindingContext = this;
        }

        /// <summary>
        /// The callback writes the new value back through the CLR setter. The stored value already
        /// equals it, so SetValue treats it as unchanged and raises no further change, and no loop
        /// results.
        /// </summary>
        public static readonly BindableProperty MaintenanceTitleProperty =
            BindableProperty.Create(nameof(MaintenanceTitle),
                typeof(string),
                typeof(AllMaintenanceMenuCellView),
                string.Empty, BindingMode.OneWay,
                propertyChanged: (b, o, n) =>
                {
                    ((AllMaintenanceMenuCellView)b).MaintenanceTitle = (string)n;
                });

        /// <summary>
        /// Plain CLR wrapper over the bindable property. The four properties below follow the same
        /// pattern, each with its own key.
        /// </summary>
        public string MaintenanceTitle
        {
            get => (string)GetValue(MaintenanceTitleProperty);
            set => SetValue(MaintenanceTitleProperty, value);
        }

        public static readonly BindableProperty MaintenanceDescriptionProperty =
            BindableProperty.Create(nameof(MaintenanceDescription),
                typeof(string),
                typeof(AllMaintenanceMenuCellView),
                string.Empty, BindingMode.OneWay,
                propertyChanged: (b, o, n) =>
                {
                    ((AllMaintenanceMenuCellView)b).MaintenanceDescription = (string)n;
                });

        public string MaintenanceDescription
        {
            get => (string)GetValue(MaintenanceDescriptionProperty);
            set => SetValue(MaintenanceDescriptionProperty, value);
        }

        public static readonly BindableProperty MaintenancePerformedByProperty =
            BindableProperty.Create(nameof(MaintenancePerformedBy),
                typeof(string),
                typeof(AllMaintenanceMenuCellView),
                string.Empty, BindingMode.OneWay,
                propertyChanged: (b, o, n) =>
                {
                    ((AllMaintenanceMenuCellView)b).MaintenancePerformedBy = (string)n;
                });

        public string MaintenancePerformedBy
        {
            get => (string)GetValue(MaintenancePerformedByProperty);
            set => SetValue(MaintenancePerformedByProperty, value);
        }

        public static readonly BindableProperty MaintenancePerformedOnProperty =
            BindableProperty.Create(nameof(MaintenancePerformedOn),
                typeof(string),
                typeof(AllMaintenanceMenuCellView),
                string.Empty, BindingMode.OneWay,
                propertyChanged: (b, o, n) =>
                {
                    ((AllMaintenanceMenuCellView)b).MaintenancePerformedOn = (string)n;
                });

        public string MaintenancePerformedOn
        {
            get => (string)GetValue(MaintenancePerformedOnProperty);
            set => SetValue(MaintenancePerformedOnProperty, value);
        }

        public static readonly BindableProperty NetworkAndControllerNameProperty =
            BindableProperty.Create(nameof(NetworkAndControllerName),
                typeof(string),
                typeof(AllMaintenanceMenuCellView),
                string.Empty, BindingMode.OneWay,
                propertyChanged: (b, o, n) =>
                {
                    ((AllMaintenanceMenuCellView)b).NetworkAndControllerName = (string)n;
                });

        /// <summary>
        /// Only the text set here is shown. The view never builds it from separate network and
        /// controller values.
        /// </summary>
        public string NetworkAndControllerName
        {
            get => (string)GetValue(NetworkAndControllerNameProperty);
            set => SetValue(NetworkAndControllerNameProperty, value);
        }
    }
}
