/*
 * A Xamarin.Forms Frame that shows one sensor's settings as text and lets the user open or close
 * an extra section. Six string bindable properties carry the shown values, and the constructor
 * points the inner content's bindings at the control itself so its XAML can read them. Tapping the
 * arrow image flips _IsExpanded, shows or hides expandedLayout, swaps the arrow icon and asks the
 * hosting ViewCell to re-measure.
 */
using System;
using Xamarin.Forms;

namespace BralaRa.Views.CustomCellViews
{
    public partial class SensorSettingsCellView : Frame
    {
        /// <summary>
        /// Starts false, which matches the down-arrow icon and the collapsed state set up by the
        /// constructor.
        /// </summary>
        internal bool _IsExpanded;
        public static string iconArrowDownGrey { get { return "icon_arrow_down_grey.png"; } }
        public static string iconArrowUpGrey { get { return "icon_arrow_up_grey.png"; } }

        public SensorSettingsCellView()
        {
            InitializeComponent();

            // Only Content gets this control as its context, so the Frame keeps its inherited
            // context and outside bindings to these properties still resolve against the list
            // item.
            Content.BindingContext = this;
        }


        public string NetworkName
        {
            get => (string)GetValue(NetworkNameProperty);
            set => SetValue(NetworkNameProperty, value);
        }

        public string SensorName
        {
            get => (string)GetValue(SensorNameProperty);
            set => SetValue(SensorNameProperty, value);
        }

        public string MeasuringMode
        {
            get => (string)GetValue(MeasuringModeProperty);
            set => SetValue(MeasuringModeProperty, value);
        }

        public string MeasuringRange
        {
            get => (string)GetValue(MeasuringRangeProperty);
            set => SetValue(MeasuringRangeProperty, value);
        }

        public string DecimalPlaces
        {
            get => (string)GetValue(DecimalPlacesProperty);
            set => SetValue(DecimalPlacesProperty, value);
        }

        public string MeasuredParameter
        {
            get => (string)GetValue(MeasuredParameterProperty);
            set => SetValue(MeasuredParameterProperty, value);
        }

        /// <summary>
        /// The file name string becomes an ImageSource through the implicit conversion from string.
        /// </summary>
        private ImageSource _imgExpandableView = iconArrowDownGrey;
        public ImageSource ImgExpandableView
        {
            get
            {
                return this._imgExpandableView;
            }
            set
            {
                if (this._imgExpandableView != value)
                {
                    this._imgExpandableView = value;
                    // Raising PropertyChanged is what makes the bound arrow image in the XAML
                    // refresh.
                    OnPropertyChanged(nameof(ImgExpandableView));
                }
            }
        }

        private void imgExpandableView_Tapped(object sender, EventArgs e)
        {
            // This assumes the tapped Image sits exactly three levels below the ViewCell. If the
            // XAML nesting changes, the cast yields null and the ForceUpdateSize calls below
            // throw.
            var viewCell = (((sender as Image).Parent).Parent).Parent as ViewCell;
            if (_IsExpanded)
            {
                expandedLayout.IsVisible = false;
                ImgExpandableView = iconArrowDownGrey;
                // Showing or hiding the layout does not resize the list row by itself, so the cell
                // is told to re-measure its height.
                viewCell.ForceUpdateSize();
            }
            else
            {
                expandedLayout.IsVisible = true;
                viewCell.ForceUpdateSize();
                ImgExpandableView = iconArrowUpGrey;
            }
            // Flipped only after the UI has changed, so on the next tap the flag still describes
            // what is on screen.
            _IsExpanded = !_IsExpanded;
        }

        /// <summary>
        /// Each property defaults to an empty string with one-way binding. Its changed callback
        /// assigns the new value again through the wrapper property, which calls SetValue with that
        /// same value.
        /// </summary>
        public static readonly BindableProperty NetworkNameProperty =
            BindableProperty.Create("NetworkName", typeof(string), typeof(SensorSettingsCellView), string.Empty, BindingMode.OneWay,
                null, (b, o, n) => { ((SensorSettingsCellView)b).NetworkName = (string)n; }, null, null, null);

        public static readonly BindableProperty SensorNameProperty =
            BindableProperty.Create("SensorName", typeof(string), typeof(SensorSettingsCellView), string.Empty, BindingMode.OneWay,
                null, (b, o, n) => { ((SensorSettingsCellView)b).SensorName = (string)n; }, null, null, null);

        public static readonly BindableProperty MeasuringModeProperty =
            BindableProperty.Create("MeasuringMode", typeof(string), typeof(SensorSettingsCellView), string.Empty, BindingMode.OneWay,
                null, (b, o, n) => { ((SensorSettingsCellView)b).MeasuringMode = (string)n; }, null, null, null);

        public static readonly BindableProperty MeasuringRangeProperty =
            BindableProperty.Create("MeasuringRange", typeof(string), typeof(SensorSettingsCellView), string.Empty, BindingMode.OneWay,
                null, (b, o, n) => { ((SensorSettingsCellView)b).MeasuringRange = (string)n; }, null, null, null);

        public static readonly BindableProperty DecimalPlacesProperty =
            BindableProperty.Create("DecimalPlaces", typeof(string), typeof(SensorSettingsCellView), string.Empty, BindingMode.OneWay,
                null, (b, o, n) => { ((SensorSettingsCellView)b).DecimalPlaces = (string)n; }, null, null, null);

        public static readonly BindableProperty MeasuredParameterProperty =
            BindableProperty.Create("MeasuredParameter", typeof(string), typeof(SensorSettingsCellView), string.Empty, BindingMode.OneWay,
                null, (b, o, n) => { ((SensorSettingsCellView)b).MeasuredParameter = (string)n; }, null, null, null);
    }
}
