/*
 * Displays a framed cell of six text settings: a title, a sensor name, a measuring mode, a
 * measuring range, decimal places and a measured parameter. Each one is a bindable string property
 * that a parent page can bind to. The constructor points the inner XAML content at this view, so
 * the cell's labels show these property values. The Frame's own binding context still comes from
 * the parent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Views.CustomCellViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SystemSettingCellView : Frame
    {
        /// <summary>
        /// Defaults to an empty string and binds two-way by default. The changed callback writes
        /// the new value back through the property, and every other property in this class follows
        /// the same pattern.
        /// </summary>
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(SystemSettingCellView), string.Empty,
                                                                    BindingMode.TwoWay, null,
                                                                    (b, o, n) => ((SystemSettingCellView)b).Title = (string)n);
        /// <summary>
        /// Wraps GetValue and SetValue so that code and XAML read and write the same bindable value
        /// that bindings use.
        /// </summary>
        public string Title
        {
            set => SetValue(TitleProperty, value);
            get => (string)GetValue(TitleProperty);
        }

        public static readonly BindableProperty SensorNameProperty =
            BindableProperty.Create(nameof(SensorName), typeof(string), typeof(SystemSettingCellView), string.Empty,
                                            BindingMode.TwoWay, null,
                                            (b, o, n) => ((SystemSettingCellView)b).SensorName = (string)n);
        public string SensorName
        {
            set => SetValue(SensorNameProperty, value);
            get => (string)GetValue(SensorNameProperty);
        }

        public static readonly BindableProperty MeasuringModeProperty =
            BindableProperty.Create(nameof(MeasuringMode), typeof(string), typeof(SystemSettingCellView), string.Empty,
                                            BindingMode.TwoWay, null,
                                            (b, o, n) => ((SystemSettingCellView)b).MeasuringMode = (string)n);

        public string MeasuringMode
        {
            set => SetValue(MeasuringModeProperty, value);
            get => (string)GetValue(MeasuringModeProperty);
        }


        public static readonly BindableProperty MeasuringRangeProperty =
            BindableProperty.Create(nameof(MeasuringRange), typeof(string), typeof(SystemSettingCellView), string.Empty,
                                            BindingMode.TwoWay, null,
                                            (b, o, n) => ((SystemSettingCellView)b).MeasuringRange = (string)n);

        public string MeasuringRange
        {
            set => SetValue(MeasuringRangeProperty, value);
            get => (string)GetValue(MeasuringRangeProperty);
        }

        /// <summary>
        /// Declared as a string rather than a number, so the cell shows whatever text it receives
        /// unchanged.
        /// </summary>
        public static readonly BindableProperty DecimalPlacesProperty =
            BindableProperty.Create(nameof(DecimalPlaces), typeof(string), typeof(SystemSettingCellView), string.Empty,
                                            BindingMode.TwoWay, null,
                                            (b, o, n) => ((SystemSettingCellView)b).DecimalPlaces = (string)n);

        public string DecimalPlaces
        {
            set => SetValue(DecimalPlacesProperty, value);
            get => (string)GetValue(DecimalPlacesProperty);
        }

        public static readonly BindableProperty MeasuredParameterProperty =
            BindableProperty.Create(nameof(MeasuredParameter), typeof(string), typeof(SystemSettingCellView), string.Empty,
                                            BindingMode.TwoWay, null,
                                            (b, o, n) => ((SystemSettingCellView)b).MeasuredParameter = (string)n);

        public string MeasuredParameter
        {
            set => SetValue(MeasuredParameterProperty, value);
            get => (string)GetValue(MeasuredParameterProperty);
        }

        /// <summary>
        /// The order matters here, because Content is created by InitializeComponent and is
        /// unavailable before it runs.
        /// </summary>
        public SystemSettingCellView()
        {
            InitializeComponent();
            // Only the inner content binds to this view. The Frame keeps the binding context from
            // its parent, so outside bindings such as Title="{Binding X}" still resolve against
            // the page's data and feed this cell's properties.
            Content.BindingContext = this;
        }
    }
}
