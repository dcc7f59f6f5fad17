/*
 * A reusable Frame that displays nine string fields describing one sensor. The fields are
 * parameter, sensor number, serial number, controller, process, a main and a sub value each with a
 * unit, and a last-maintenance date. Each field is a bindable property, so a page can bind its own
 * view model to it, while the frame's inner content binds to the frame itself to show the values.
 */
using Xamarin.Forms;
namespace BralaRa.Views.ExtendedViews
{
    public partial class SensorDetailsView : Frame
    {
        /// <summary>
        /// Builds the XAML-defined children and then points them at this instance, so their
        /// bindings read the properties declared below.
        /// </summary>
        public SensorDetailsView()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because Content exists only after it runs. Setting
            // the context on Content rather than on the frame leaves the frame's own
            // BindingContext inherited from its parent, so outside bindings to these properties
            // still resolve against the page's data.
            Content.BindingContext = this;
        }
        /// <summary>
        /// The pattern repeated for every field: string type, string.Empty default so an unset
        /// field shows nothing rather than null, and TwoWay as the default mode so edits made
        /// through the view flow back to the bound source. The callback writes the new value back
        /// through the wrapper property; since the value is already equal, Xamarin.Forms raises no
        /// second change, so it does not loop.
        /// </summary>
        public static readonly BindableProperty ParameterNameProperty =
                BindableProperty.Create(nameof(ParameterName), typeof(string), typeof(SensorDetailsView), string.Empty, defaultBindingMode: BindingMode.TwoWay, propertyChanged: (b, o, n) => ((SensorDetailsView)b).ParameterName = (string)n);
        /// <summary>
        /// CLR wrapper over the bindable property; all storage lives in the BindableObject, so
        /// setting it here and setting it through a binding are the same path.
        /// </summary>
        public string ParameterName
        {
            get { return (string)GetValue(ParameterNameProperty); }
            set { SetValue(ParameterNameProperty, value); }
        }
        public static readonly BindableProperty SensorNumberProperty =
                BindableProperty.Create(nameof(SensorNumber), typeof(string), typeof(SensorDetailsView), string.Empty, defaultBindingMode: BindingMode.TwoWay, propertyChanged: (b, o, n) => ((SensorDetailsView)b).SensorNumber = (string)n);
        public string SensorNumber
        {
            get { return (string)GetValue(SensorNumberProperty); }
            set { SetValue(SensorNumberProperty, value); }
        }
        public static readonly BindableProperty SensorSerialNumberProperty =
                BindableProperty.Create(nameof(SensorSerialNumber), typeof(string), typeof(SensorDetailsView), string.Empty, defaultBindingMode: BindingMode.TwoWay, propertyChanged: (b, o, n) => ((SensorDetailsView)b).SensorSerialNumber = (string)n);
        public string SensorSerialNumber
        {
            get { return (string)GetValue(SensorSerialNumberProperty); }
            set { SetValue(SensorSerialNumberProperty, value); }
        }
        public static readonly BindableProperty ControllerNameProperty =
                BindableProperty.Create(nameof(ControllerName), typeof(string), typeof(SensorDetailsView), string.Empty, defaultBindingMode: BindingMode.TwoWay, propertyChanged: (b, o, n) => ((SensorDetailsView)b).ControllerName = (string)n);
        public string ControllerName
        {
            get { return (string)GetValue(ControllerNameProperty); }
            set { SetValue(ControllerNameProperty, value); }
        }
        public static readonly BindableProperty ProcessNameProperty =
                BindableProperty.Create(nameof(ProcessName), typeof(string), typeof(SensorDetailsView), string.Empty, defaultBindingMode: BindingMode.TwoWay, propertyChanged: (b, o, n) => ((SensorDetailsView)b).ProcessName = (string)n);
        public string ProcessName
        {
            get { return (string)GetValue(ProcessNameProperty); }
            set { SetValue(ProcessNameProperty, value); }
        }
        /// <summary>
        /// Holds the main reading as already formatted text; no numeric parsing or rounding happens
        /// in this view.
        /// </summary>
        public static readonly BindableProperty MainValueProperty =
                BindableProperty.Create(nameof(MainValue), typeof(string), typeof(SensorDetailsView), string.Empty, defaultBindingMode: BindingMode.TwoWay, propertyChanged: (b, o, n) => ((SensorDetailsView)b).MainValue = (string)n);
        public string MainValue
        {
            get { return (string)GetValue(MainValueProperty); }
            set { SetValue(MainValueProperty, value); }
        }
        /// <summary>
        /// Unit label shown with MainValue, kept as a separate field so the value and its unit can
        /// be bound independently.
        /// </summary>
        public static readonly BindableProperty MainValueUoMProperty =
                BindableProperty.Create(nameof(MainValueUoM), typeof(string), typeof(SensorDetailsView), string.Empty, defaultBindingMode: BindingMode.TwoWay, propertyChanged: (b, o, n) => ((SensorDetailsView)b).MainValueUoM = (string)n);
        public string MainValueUoM
        {
            get { return (string)GetValue(MainValueUoMProperty); }
            set { SetValue(MainValueUoMProperty, value); }
        }
        /// <summary>
        /// Secondary reading, likewise preformatted text, paired with SubValueUoM below.
        /// </summary>
        public static readonly BindableProperty SubValueProperty =
                BindableProperty.Create(nameof(SubValue), typeof(string), typeof(SensorDetailsView), string.Empty, defaultBindingMode: BindingMode.TwoWay, propertyChanged: (b, o, n) => ((SensorDetailsView)b).SubValue = (string)n);
        public string SubValue
        {
            get { return (string)GetValue(SubValueProperty); }
            set { SetValue(SubValueProperty, value); }
        }
        public static readonly BindableProperty SubValueUoMProperty =
                BindableProperty.Create(nameof(SubValueUoM), typeof(string), typeof(SensorDetailsView), string.Empty, defaultBindingMode: BindingMode.TwoWay, propertyChanged: (b, o, n) => ((SensorDetailsView)b).SubValueUoM = (string)n);
        public string SubValueUoM
        {
            get { return (string)GetValue(SubValueUoMProperty); }
            set { SetValue(SubValueUoMProperty, value); }
        }
        /// <summary>
        /// A plain string rather than a DateTime, so the bound source decides the date format and
        /// culture before it reaches the view.
        /// </summary>
        public static readonly BindableProperty LastMaintenanceDateProperty =
                BindableProperty.Create(nameof(LastMaintenanceDate), typeof(string), typeof(SensorDetailsView), string.Empty, defaultBindingMode: BindingMode.TwoWay, propertyChanged: (b, o, n) => ((SensorDetailsView)b).LastMaintenanceDate = (string)n);
        public string LastMaintenanceDate
        {
            get { return (string)GetValue(LastMaintenanceDateProperty); }
            set { SetValue(LastMaintenanceDateProperty, value); }
        }
    }
}
