/*
 * A reusable view that shows four text values for one past alarm: title, description, start date
 * and end date. The hosting page binds each value onto this view, and the XAML inside the view
 * reads them back from the view itself.
 */
using Xamarin.Forms;

namespace BralaRa.Views.CustomCellViews
{
    public partial class PastAlarmsViewCell : ContentView
    {
        /// <summary>
        /// Defaults to an empty string, and bindings are two-way by default, so a change made
        /// inside the view is written back to the bound source.
        /// </summary>
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(
            propertyName: "Title",
            returnType: typeof(string),
            declaringType: typeof(PastAlarmsViewCell),
            defaultValue: string.Empty,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: (b, o, n) => (b as PastAlarmsViewCell).Title = (string)n);

        /// <summary>
        /// Wraps the bindable property, so a value set here goes through the same store that
        /// bindings read and write.
        /// </summary>
        public string Title
        {
            get => (string)GetValue(PastAlarmsViewCell.TitleProperty);
            set => SetValue(PastAlarmsViewCell.TitleProperty, value);
        }

        public static readonly BindableProperty DescriptionProperty = BindableProperty.Create(
            propertyName: "Description",
            returnType: typeof(string),
            declaringType: typeof(PastAlarmsViewCell),
            defaultValue: string.Empty,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: (b, o, n) => (b as PastAlarmsViewCell).Description = (string)n);

        public string Description
        {
            get => (string)GetValue(PastAlarmsViewCell.DescriptionProperty);
            set => SetValue(PastAlarmsViewCell.DescriptionProperty, value);
        }

        /// <summary>
        /// Dates are kept as plain strings and shown exactly as supplied; nothing here parses or
        /// formats them.
        /// </summary>
        public static readonly BindableProperty StartDateProperty = BindableProperty.Create(
            propertyName: "StartDate",
            returnType: typeof(string),
            declaringType: typeof(PastAlarmsViewCell),
            defaultValue: string.Empty,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: (b, o, n) => (b as PastAlarmsViewCell).StartDate = (string)n);

        public string StartDate
        {
            get => (string)GetValue(PastAlarmsViewCell.StartDateProperty);
            set => SetValue(PastAlarmsViewCell.StartDateProperty, value);
        }

        public static readonly BindableProperty EndDateProperty = BindableProperty.Create(
            propertyName: "EndDate",
            returnType: typeof(string),
            declaringType: typeof(PastAlarmsViewCell),
            defaultValue: string.Empty,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: (b, o, n) => (b as PastAlarmsViewCell).EndDate = (string)n);

        public string EndDate
        {
            get => (string)GetValue(PastAlarmsViewCell.EndDateProperty);
            set => SetValue(PastAlarmsViewCell.EndDateProperty, value);
        }

        public PastAlarmsViewCell()
        {
            // This must run first, because it builds the Content tree from the XAML; Content is
            // not set before this call.
            InitializeComponent();
            // Only the inner content binds to this view. The view keeps its inherited context, so
            // outside bindings such as Title="{Binding Name}" still resolve against the list item.
            Content.BindingContext = this;
        }
    }
}
