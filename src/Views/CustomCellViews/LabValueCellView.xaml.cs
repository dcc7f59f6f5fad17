/*
 * Presents one lab result as a framed cell whose XAML content binds to seven string properties: a
 * title, a lab value and its unit, an actual value and its unit, a description and a date-time
 * text. A parent sets or binds these properties on the cell, and each value is held in a
 * BindableProperty. The constructor points the inner content's binding context at the cell itself,
 * so the XAML reads those stored values. The CLR properties only wrap GetValue and SetValue, so
 * bindings and code read and write the same store.
 */
using Xamarin.Forms;

namespace BralaRa.Views.CustomCellViews
{
    public partial class LabValueCellView : Frame
    {
        /// <summary>
        /// All seven properties follow one pattern. An unset property reads as string.Empty rather
        /// than null. TwoWay is the default mode, so a binding declared without a mode also pushes
        /// values changed here back to its source. The changed callback receives the new value n,
        /// already stored, and writes it back through the CLR property, which calls SetValue with
        /// that same value.
        /// </summary>
        public static readonly BindableProperty LabValueTitleProperty = BindableProperty.Create(
                                                                        propertyName: "LabValueTitle",
                                                                        returnType: typeof(string),
                                                                        declaringType: typeof(LabValueCellView),
                                                                        defaultValue: string.Empty,
                                                                        defaultBindingMode: BindingMode.TwoWay,
                                                                        propertyChanged: (b, o, n) => ((LabValueCellView)b).LabValueTitle = (string)n);
        /// <summary>
        /// Holds the lab value text, shown next to its own unit in LabValueUnit.
        /// </summary>
        public static readonly BindableProperty LabValueProperty = BindableProperty.Create(
                                                                        propertyName: "LabValue",
                                                                        returnType: typeof(string),
                                                                        declaringType: typeof(LabValueCellView),
                                                                        defaultValue: string.Empty,
                                                                        defaultBindingMode: BindingMode.TwoWay,
                                                                        propertyChanged: (b, o, n) => ((LabValueCellView)b).LabValue = (string)n);
        /// <summary>
        /// Holds the actual value text, paired with ActualValueUnit rather than LabValueUnit.
        /// </summary>
        public static readonly BindableProperty ActualValueProperty = BindableProperty.Create(
                                                                        propertyName: "ActualValue",
                                                                        returnType: typeof(string),
                                                                        declaringType: typeof(LabValueCellView),
                                                                        defaultValue: string.Empty,
                                                                        defaultBindingMode: BindingMode.TwoWay,
                                                                        propertyChanged: (b, o, n) => ((LabValueCellView)b).ActualValue = (string)n);
        /// <summary>
        /// Holds free description text. A null from a binding is cast to string without error and
        /// stored as null, replacing the empty default.
        /// </summary>
        public static readonly BindableProperty LabValueDescriptionProperty = BindableProperty.Create(
                                                                        propertyName: "LabValueDescription",
                                                                        returnType: typeof(string),
                                                                        declaringType: typeof(LabValueCellView),
                                                                        defaultValue: string.Empty,
                                                                        defaultBindingMode: BindingMode.TwoWay,
                                                                        propertyChanged: (b, o, n) => ((LabValueCellView)b).LabValueDescription = (string)n);
        /// <summary>
        /// Holds the date-time as preformatted text, so any formatting or culture handling must
        /// happen before the value reaches the cell.
        /// </summary>
        public static readonly BindableProperty LabValueDateTimeProperty = BindableProperty.Create(
                                                                        propertyName: "LabValueDateTime",
                                                                        returnType: typeof(string),
                                                                        declaringType: typeof(LabValueCellView),
                                                                        defaultValue: string.Empty,
                                                                        defaultBindingMode: BindingMode.TwoWay,
                                                                        propertyChanged: (b, o, n) => ((LabValueCellView)b).LabValueDateTime = (string)n);
        /// <summary>
        /// Holds the unit for LabValue. It is separate from ActualValueUnit, so the two values can
        /// be shown in different units.
        /// </summary>
        public static readonly BindableProperty LabValueUnitProperty = BindableProperty.Create(
                                                                        propertyName: "LabValueUnit",
                                                                        returnType: typeof(string),
                                                                        declaringType: typeof(LabValueCellView),
                                                                        defaultValue: string.Empty,
                                                                        defaultBindingMode: BindingMode.TwoWay,
                                                                        propertyChanged: (b, o, n) => ((LabValueCellView)b).LabValueUnit = (string)n);
        /// <summary>
        /// Holds the unit for ActualValue, with the same TwoWay default and write-back callback as
        /// the other six.
        /// </summary>
        public static readonly BindableProperty ActualValueUnitProperty = BindableProperty.Create(
                                                                        propertyName: "ActualValueUnit",
                                                                        returnType: typeof(string),
                                                                        declaringType: typeof(LabValueCellView),
                                                                        defaultValue: string.Empty,
                                                                        defaultBindingMode: BindingMode.TwoWay,
                                                                        propertyChanged: (b, o, n) => ((LabValueCellView)b).ActualValueUnit = (string)n);


        public LabValueCellView()
        {
            // Loads the XAML that builds Content and its child views; Content is only set once
            // this runs.
            InitializeComponent();
            // Only the inner content gets the cell as its context. The Frame's own BindingContext
            // is still inherited from its parent, so bindings set on the cell resolve against the
            // parent's data, while the XAML inside resolves against these properties.
            Content.BindingContext = this;
        }

        public string LabValueTitle
        {
            // GetValue returns object, so the cast gives string.Empty when nothing was set and
            // null if a binding supplied null.
            get { return (string)GetValue(LabValueTitleProperty); }
            // SetValue stores the value and raises the property-changed callback declared above
            // for this property.
            set { SetValue(LabValueTitleProperty, value); }
        }
        public string LabValue
        {
            get { return (string)GetValue(LabValueProperty); }
            set { SetValue(LabValueProperty, value); }
        }
        public string ActualValue
        {
            get { return (string)GetValue(ActualValueProperty); }
            set { SetValue(ActualValueProperty, value); }
        }
        public string LabValueDescription
        {
            get { return (string)GetValue(LabValueDescriptionProperty); }
            set { SetValue(LabValueDescriptionProperty, value); }
        }
        public string LabValueDateTime
        {
            get { return (string)GetValue(LabValueDateTimeProperty); }
            set { SetValue(LabValueDateTimeProperty, value); }
        }
        public string LabValueUnit
        {
            get { return (string)GetValue(LabValueUnitProperty); }
            set { SetValue(LabValueUnitProperty, value); }
        }
        /// <summary>
        /// Every accessor here maps to its own property key, so renaming one in XAML needs the
        /// matching propertyName string changed too.
        /// </summary>
        public string ActualValueUnit
        {
            get { return (string)GetValue(ActualValueUnitProperty); }
            set { SetValue(ActualValueUnitProperty, value); }
        }
    }
}
