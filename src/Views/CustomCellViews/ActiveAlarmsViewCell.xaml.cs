/*
 * Lays out an alarm entry whose child elements show three text values, Title, Description and
 * Date, exposed as bindable properties so a page or list can bind them. Each property defaults to
 * an empty string and binds two-way unless a binding says otherwise.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Views.CustomCellViews
{
    public partial class ActiveAlarmsViewCell : ContentView
    {
        public ActiveAlarmsViewCell()
        {
            // Builds the content from the XAML, so it must run before Content is used on the next
            // line.
            InitializeComponent();
            // Points only the inner content at this control, so its bindings read these properties
            // while outside bindings keep the inherited context.
            Content.BindingContext = this;
        }

        #region Bindable Properties
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(
            propertyName: "Title",
            returnType: typeof(string),
            declaringType: typeof(ActiveAlarmsViewCell),
            defaultValue: string.Empty,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: (b, o, n) =>
            {
                var control = (ActiveAlarmsViewCell)b;
                control.Title = (string)n;
            });

        public static readonly BindableProperty DescriptionProperty = BindableProperty.Create(
            propertyName: "Description",
            returnType: typeof(string),
            declaringType: typeof(ActiveAlarmsViewCell),
            defaultValue: string.Empty,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: (b, o, n) =>
            {
                var control = (ActiveAlarmsViewCell)b;
                control.Description = (string)n;
            });

        public static readonly BindableProperty DateProperty = BindableProperty.Create(
            propertyName: "Date",
            returnType: typeof(string),
            declaringType: typeof(ActiveAlarmsViewCell),
            defaultValue: string.Empty,
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: (b, o, n) =>
            {
                var control = (ActiveAlarmsViewCell)b;
                control.Date = (string)n;
            });
        #endregion

        #region Getters/Setters
        public string Title
        {
            // Reads through the bindable store, so bound values and direct assignments share one
            // value.
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        public string Date
        {
            get { return (string)GetValue(DateProperty); }
            set { SetValue(DateProperty, value); }
        }
        #endregion
    }
}
