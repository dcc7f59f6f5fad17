/*
 * Builds a card, based on Frame, for one logbook entry in a list, with string bindable properties
 * that a page or item template fills from its data. Values flow one way: the outer binding sets
 * the properties, and the controls declared in the XAML bind to those properties. They can do this
 * because the constructor makes the card itself the binding context of its inner content. Every
 * property is registered the same way and differs only in its name.
 */
using Xamarin.Forms;

namespace BralaRa.Views.CustomCellViews
{
    public partial class AllLogBookMenuCellView : Frame
    {
        /// <summary>
        /// Each registration declares a string with a default of string.Empty, so a field with no
        /// binding reads as empty rather than null. OneWay means the card never writes back to its
        /// source. The propertyChanged callback casts the owner and assigns the new value through
        /// the CLR setter, which stores the value the store already holds.
        /// </summary>
        public static readonly BindableProperty LogBookTitleProperty =
            BindableProperty.Create(propertyName: nameof(LogBookTitle),
                returnType: typeof(string),
                declaringType: typeof(AllLogBookMenuCellView),
                defaultValue: string.Empty,
                defaultBindingMode: BindingMode.OneWay,
                validateValue: null,
                propertyChanged: (b, o, n) => ((AllLogBookMenuCellView)b).LogBookTitle = (string)n,
                propertyChanging: null,
                coerceValue: null,
                defaultValueCreator: null);

        /// <summary>
        /// Uses the same pattern as the title. nameof keeps the registered name in step if the CLR
        /// property is renamed, which bindings by name rely on.
        /// </summary>
        public static readonly BindableProperty LogBookDescriptionProperty =
            BindableProperty.Create(propertyName: nameof(LogBookDescription),
                returnType: typeof(string),
                declaringType: typeof(AllLogBookMenuCellView),
                defaultValue: string.Empty,
                defaultBindingMode: BindingMode.OneWay,
                validateValue: null,
                propertyChanged: (b, o, n) => ((AllLogBookMenuCellView)b).LogBookDescription = (string)n,
                propertyChanging: null,
                coerceValue: null,
                defaultValueCreator: null);

        /// <summary>
        /// The date is held as plain text, so any formatting or culture handling is left to
        /// whatever supplies the binding.
        /// </summary>
        public static readonly BindableProperty LogBookDateProperty =
            BindableProperty.Create(propertyName: nameof(LogBookDate),
                returnType: typeof(string),
                declaringType: typeof(AllLogBookMenuCellView),
                defaultValue: string.Empty,
                defaultBindingMode: BindingMode.OneWay,
                validateValue: null,
                propertyChanged: (b, o, n) => ((AllLogBookMenuCellView)b).LogBookDate = (string)n,
                propertyChanging: null,
                coerceValue: null,
                defaultValueCreator: null);

        /// <summary>
        /// Holds a combined label for network and controller, kept apart from the plain network
        /// name registered next.
        /// </summary>
        public static readonly BindableProperty NetworkAndControllerNameProperty =
            BindableProperty.Create(propertyName: nameof(NetworkAndControllerName),
                returnType: typeof(string),
                declaringType: typeof(AllLogBookMenuCellView),
                defaultValue: string.Empty,
                defaultBindingMode: BindingMode.OneWay,
                validateValue: null,
                propertyChanged: (b, o, n) => ((AllLogBookMenuCellView)b).NetworkAndControllerName = (string)n,
                propertyChanging: null,
                coerceValue: null,
                defaultValueCreator: null);

        /// <summary>
        /// Has the same shape and defaults as the other properties, so an unset network name shows
        /// as empty.
        /// </summary>
        public static readonly BindableProperty NetworkNameProperty =
            BindableProperty.Create(propertyName: nameof(NetworkName),
                returnType: typeof(string),
                declaringType: typeof(AllLogBookMenuCellView),
                defaultValue: string.Empty,
                defaultBindingMode: BindingMode.OneWay,
                validateValue: null,
                propertyChanged: (b, o, n) => ((AllLogBookMenuCellView)b).NetworkName = (string)n,
                propertyChanging: null,
                coerceValue: null,
                defaultValueCreator: null);

        /// <summary>
        /// Sensor and process details are plain strings, so the card does not shorten or wrap long
        /// text; its XAML layout handles that.
        /// </summary>
        public static readonly BindableProperty SensorDetailsProperty =
            BindableProperty.Create(propertyName: nameof(SensorDetails),
                returnType: typeof(string),
                declaringType: typeof(AllLogBookMenuCellView),
                defaultValue: string.Empty,
                defaultBindingMode: BindingMode.OneWay,
                validateValue: null,
                propertyChanged: (b, o, n) => ((AllLogBookMenuCellView)b).SensorDetails = (string)n,
                propertyChanging: null,
                coerceValue: null,
                defaultValueCreator: null);

        public static readonly BindableProperty ProcessDetailsProperty =
            BindableProperty.Create(propertyName: nameof(ProcessDetails),
                returnType: typeof(string),
                declaringType: typeof(AllLogBookMenuCellView),
                defaultValue: string.Empty,
                defaultBindingMode: BindingMode.OneWay,
                validateValue: null,
                propertyChanged: (b, o, n) => ((AllLogBookMenuCellView)b).ProcessDetails = (string)n,
                propertyChanging: null,
                coerceValue: null,
                defaultValueCreator: null);

        /// <summary>
        /// A null pushed from a binding passes through unchanged. The empty-string default applies
        /// only while nothing has been set.
        /// </summary>
        public static readonly BindableProperty LogbookTypeWithErrorCodeProperty =
            BindableProperty.Create(propertyName: nameof(LogbookTypeWithErrorCode),
                returnType: typeof(string),
                declaringType: typeof(AllLogBookMenuCellView),
                defaultValue: string.Empty,
                defaultBindingMode: BindingMode.OneWay,
                validateValue: null,
                propertyChanged: (b, o, n) => ((AllLogBookMenuCellView)b).LogbookTypeWithErrorCode = (string)n,
                propertyChanging: null,
                coerceValue: null,
                defaultValueCreator: null);

        /// <summary>
        /// These CLR wrappers only read and write the bindable store, so setting a value from code
        /// and setting it through a binding have the same effect.
        /// </summary>
        public string LogBookTitle
        {
            get => (string)GetValue(LogBookTitleProperty);
            set => SetValue(LogBookTitleProperty, value);
        }
        public string LogBookDescription
        {
            get => (string)GetValue(LogBookDescriptionProperty);
            set => SetValue(LogBookDescriptionProperty, value);
        }
        public string LogBookDate
        {
            get => (string)GetValue(LogBookDateProperty);
            set => SetValue(LogBookDateProperty, value);
        }

        public string NetworkAndControllerName
        {
            get => (string)GetValue(NetworkAndControllerNameProperty);
            set => SetValue(NetworkAndControllerNameProperty, value);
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
        public string ProcessDetails
        {
            get => (string)GetValue(ProcessDetailsProperty);
            set => SetValue(ProcessDetailsProperty, value);
        }
        public string LogbookTypeWithErrorCode
        {
            get => (string)GetValue(LogbookTypeWithErrorCodeProperty);
            set => SetValue(LogbookTypeWithErrorCodeProperty, value);
        }

        /// <summary>
        /// Builds the card. A cell template creates the card for each item it shows.
        /// </summary>
        public AllLogBookMenuCellView()
        {
            // Must run first because it builds the XAML tree that Content refers to, so Content is
            // null before this call.
            InitializeComponent();
            // Only the inner content binds to the card. The Frame's own BindingContext stays the
            // inherited list item, so outer bindings such as the one feeding LogBookTitle still
            // resolve against that item rather than against the card.
            Content.BindingContext = this;
        }
    }
}
