/*
 * Shows one threshold alarm inside a Frame, taking its values through six bindable properties:
 * five strings and one bool. A page or list template binds data to these properties from outside.
 * The constructor then makes the cell itself the binding context of its XAML content, so the inner
 * views read the values from these properties instead of from the outer data item.
 */
using Xamarin.Forms;

namespace BralaRa.Views.CustomCellViews
{
    public partial class ThresholdAlarmsViewCell : Frame
    {
        /// <summary>
        /// Being bindable lets a template set this with a binding. One-way mode means values only
        /// flow into the cell, and an unset value reads as an empty string rather than null.
        /// </summary>
        public static readonly BindableProperty DesignationProperty =
            BindableProperty.Create(nameof(Designation),
                typeof(string),
                typeof(ThresholdAlarmsViewCell),
                string.Empty,
                BindingMode.OneWay,
                propertyChanged: (b, o, n) => {
                    (b as ThresholdAlarmsViewCell).Designation = (string)n;
                });
        public string Designation
        {
            get => (string)GetValue(DesignationProperty);
            set => SetValue(DesignationProperty, value);
        }

        public static readonly BindableProperty MeasuredVariableProperty =
            BindableProperty.Create(nameof(MeasuredVariable),
                typeof(string),
                typeof(ThresholdAlarmsViewCell),
                string.Empty,
                BindingMode.OneWay,
                propertyChanged: (b, o, n) => {
                    (b as ThresholdAlarmsViewCell).MeasuredVariable = (string)n;
                });
        public string MeasuredVariable
        {
            get => (string)GetValue(MeasuredVariableProperty);
            set => SetValue(MeasuredVariableProperty, value);
        }

        public static readonly BindableProperty LimitedValueProperty =
            BindableProperty.Create(nameof(LimitedValue),
                typeof(string),
                typeof(ThresholdAlarmsViewCell),
                string.Empty,
                BindingMode.OneWay,
                propertyChanged: (b, o, n) => {
                    (b as ThresholdAlarmsViewCell).LimitedValue = (string)n;
                });
        public string LimitedValue
        {
            get => (string)GetValue(LimitedValueProperty);
            set => SetValue(LimitedValueProperty, value);
        }

        /// <summary>
        /// Follows the same pattern as the other string properties: one-way, and empty when
        /// unbound.
        /// </summary>
        public static readonly BindableProperty HysteressProperty =
            BindableProperty.Create(nameof(Hysteress),
                typeof(string),
                typeof(ThresholdAlarmsViewCell),
                string.Empty,
                BindingMode.OneWay,
                propertyChanged: (b, o, n) => {
                    (b as ThresholdAlarmsViewCell).Hysteress = (string)n;
                });
        public string Hysteress
        {
            get => (string)GetValue(HysteressProperty);
            set => SetValue(HysteressProperty, value);
        }

        /// <summary>
        /// This is the only non-string property, and it reads false when nothing is bound to it.
        /// </summary>
        public static readonly BindableProperty IsLowerLimitProperty =
            BindableProperty.Create(nameof(IsLowerLimit),
                typeof(bool),
                typeof(ThresholdAlarmsViewCell),
                false,
                BindingMode.OneWay,
                propertyChanged: (b, o, n) => {
                    (b as ThresholdAlarmsViewCell).IsLowerLimit = (bool)n;
                });
        public bool IsLowerLimit
        {
            get => (bool)GetValue(IsLowerLimitProperty);
            set => SetValue(IsLowerLimitProperty, value);
        }

        /// <summary>
        /// Defaults to an empty string like the others, so an unbound cell can be displayed without
        /// null checks.
        /// </summary>
        public static readonly BindableProperty UOMProperty =
            BindableProperty.Create(nameof(UOM),
                typeof(string),
                typeof(ThresholdAlarmsViewCell),
                string.Empty,
                BindingMode.OneWay,
                propertyChanged: (b, o, n) => {
                    (b as ThresholdAlarmsViewCell).UOM = (string)n;
                });
        public string UOM
        {
            get => (string)GetValue(UOMProperty);
            set => SetValue(UOMProperty, value);
        }

        public ThresholdAlarmsViewCell()
        {
            // This must run before the next line, because it builds the content from the XAML that
            // the next line reads through Content.
            InitializeComponent();

            //ViewModel Prop can't recognize from the XAML
            //This is allow you to bind your ViewCell with a Property or bind it with your ViewModel.
            Content.BindingContext = this;
        }
    }
}
