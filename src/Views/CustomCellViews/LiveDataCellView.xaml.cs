/*
 * Shows eight string values on a Frame: an alert image source, a sensor serial id and name, a
 * parameter name, and a main and a sub value, each with its own unit text. A page sets or binds
 * these bindable properties. The constructor points the XAML grid's binding context at the view
 * itself, so the controls inside read the properties directly.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Views.CustomCellViews
{
    public partial class LiveDataCellView : Frame
    {
        /// <summary>
        /// Every property here follows one pattern: a string that defaults to the empty string,
        /// with two-way as its default binding mode. A binding that names no mode therefore also
        /// writes values set on the view back to its source.
        /// </summary>
        public static readonly BindableProperty AlertImageSourceProperty =
            BindableProperty.Create("AlertImageSource",
                typeof(string),
                typeof(LiveDataCellView),
                string.Empty,
                BindingMode.TwoWay,
                propertyChanged: (b, o, n) => { ((LiveDataCellView)b).AlertImageSource = (string)n; });

        /// <summary>
        /// The change callback runs after the new value is already stored, so its write through the
        /// property setter hands SetValue the value it already holds.
        /// </summary>
        public static readonly BindableProperty SensorSerialIdProperty =
            BindableProperty.Create("SensorSerialId",
                typeof(string),
                typeof(LiveDataCellView),
                string.Empty,
                BindingMode.TwoWay,
                propertyChanged: (b, o, n) => { ((LiveDataCellView)b).SensorSerialId = (string)n; });

        public static readonly BindableProperty ParameterNameProperty =
            BindableProperty.Create("ParameterName",
                typeof(string),
                typeof(LiveDataCellView),
                string.Empty,
                BindingMode.TwoWay,
                propertyChanged: (b, o, n) => { ((LiveDataCellView)b).ParameterName = (string)n; });

        public static readonly BindableProperty MainValueProperty =
            BindableProperty.Create("MainValue",
                typeof(string),
                typeof(LiveDataCellView),
                string.Empty,
                BindingMode.TwoWay,
                propertyChanged: (b, o, n) => { ((LiveDataCellView)b).MainValue = (string)n; });

        public static readonly BindableProperty MainValueUoMProperty =
            BindableProperty.Create("MainValueUoM",
                typeof(string),
                typeof(LiveDataCellView),
                string.Empty,
                BindingMode.TwoWay,
                propertyChanged: (b, o, n) => { ((LiveDataCellView)b).MainValueUoM = (string)n; });

        public static readonly BindableProperty SubValueProperty =
            BindableProperty.Create("SubValue",
                typeof(string),
                typeof(LiveDataCellView),
                string.Empty,
                BindingMode.TwoWay,
                propertyChanged: (b, o, n) => { ((LiveDataCellView)b).SubValue = (string)n; });

        public static readonly BindableProperty SubValueUoMProperty =
            BindableProperty.Create("SubValueUoM",
                typeof(string),
                typeof(LiveDataCellView),
                string.Empty,
                BindingMode.TwoWay,
                propertyChanged: (b, o, n) => { ((LiveDataCellView)b).SubValueUoM = (string)n; });

        public static readonly BindableProperty SensorNameProperty =
            BindableProperty.Create("SensorName",
                typeof(string),
                typeof(LiveDataCellView),
                string.Empty,
                BindingMode.TwoWay,
                propertyChanged: (b, o, n) => { ((LiveDataCellView)b).SensorName = (string)n; });

        public LiveDataCellView()
        {
            // InitializeComponent must run first because it builds Content from the XAML. The cast
            // below needs that root to be a Grid, or it throws InvalidCastException. Only the grid
            // gets this view as its context. The Frame keeps the context it inherits from its
            // parent, so bindings that a page puts on this view still resolve against the page's
            // data.
            InitializeComponent();
            ((Grid)Content).BindingContext = this;
        }

        /// <summary>
        /// Each property only wraps GetValue and SetValue on its BindableProperty. Code and
        /// bindings therefore share one stored value and raise the same change notifications.
        /// </summary>
        public string AlertImageSource
        {
            get => (string)GetValue(AlertImageSourceProperty);
            set => SetValue(AlertImageSourceProperty, value);
        }

        public string SensorSerialId
        {
            get => (string)GetValue(SensorSerialIdProperty);
            set => SetValue(SensorSerialIdProperty, value);
        }

        public string ParameterName
        {
            get => (string)GetValue(ParameterNameProperty);
            set => SetValue(ParameterNameProperty, value);
        }

        public string MainValue
        {
            get => (string)GetValue(MainValueProperty);
            set => SetValue(MainValueProperty, value);
        }

        public string MainValueUoM
        {
            get => (string)GetValue(MainValueUoMProperty);
            set => SetValue(MainValueUoMProperty, value);
        }

        public string SubValue
        {
            get => (string)GetValue(SubValueProperty);
            set => SetValue(SubValueProperty, value);
        }

        public string SubValueUoM
        {
            get => (string)GetValue(SubValueUoMProperty);
            set => SetValue(SubValueUoMProperty, value);
        }

        /// <summary>
        /// Assigning null stores null rather than the empty default, and the getter's cast passes
        /// that null through.
        /// </summary>
        public string SensorName
        {
            get => (string)GetValue(SensorNameProperty);
            set => SetValue(SensorNameProperty, value);
        }
    }
}
