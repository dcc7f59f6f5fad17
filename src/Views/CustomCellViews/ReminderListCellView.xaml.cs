/*
 * A Frame-based list cell exposes one reminder's title, description, interval, active flag, start
 * date and start time as bindable properties for its XAML content to display. The constructor
 * points the inner content's bindings at the control itself, so inner elements read these
 * properties while the list template fills them from each item. A tap on the switch area goes to
 * SwitchToggled_Tapped, which walks up the visual tree to find the page view model and the
 * reminder behind the enclosing ViewCell, then passes that reminder to the view model's toggle
 * method.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BralaRa.ViewModels.SensorDetails.Reminders;

namespace BralaRa.Views.CustomCellViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReminderListCellView : Frame
    {
        public ReminderListCellView()
        {
            InitializeComponent();
            // This must follow InitializeComponent, which builds Content from XAML. Only Content
            // is rebound, so the Frame keeps the context inherited from the list, and bindings set
            // on the cell still resolve against the list item.
            Content.BindingContext = this;
        }

        /// <summary>
        /// Each property below is a OneWay bindable property. Its change callback writes the new
        /// value back through the CLR setter.
        /// </summary>
        public static readonly BindableProperty ReminderTitleProperty =
            BindableProperty.Create("ReminderTitle", typeof(string), typeof(ReminderListCellView), string.Empty,
                                    BindingMode.OneWay, null, (b, o, n) => ((ReminderListCellView)b).ReminderTitle = (string)n);
        public string ReminderTitle
        {
            get { return (string)GetValue(ReminderTitleProperty); }
            set { SetValue(ReminderTitleProperty, value); }
        }

        public static readonly BindableProperty ReminderDescriptionProperty =
            BindableProperty.Create("ReminderDescription", typeof(string), typeof(ReminderListCellView), string.Empty,
                                    BindingMode.OneWay, null, (b, o, n) => ((ReminderListCellView)b).ReminderDescription = (string)n);
        public string ReminderDescription
        {
            get { return (string)GetValue(ReminderDescriptionProperty); }
            set { SetValue(ReminderDescriptionProperty, value); }
        }

        public static readonly BindableProperty ReminderIntervalProperty =
            BindableProperty.Create("ReminderInterval", typeof(string), typeof(ReminderListCellView), string.Empty,
                                    BindingMode.OneWay, null, (b, o, n) => ((ReminderListCellView)b).ReminderInterval = (string)n);
        public string ReminderInterval
        {
            get { return (string)GetValue(ReminderIntervalProperty); }
            set { SetValue(ReminderIntervalProperty, value); }
        }

        public static readonly BindableProperty ReminderIsActiveProperty =
            BindableProperty.Create("ReminderIsActive", typeof(bool), typeof(ReminderListCellView), null,
                                    BindingMode.OneWay, null, (b, o, n) => ((ReminderListCellView)b).ReminderIsActive = (bool)n);
        public bool ReminderIsActive
        {
            get { return (bool)GetValue(ReminderIsActiveProperty); }
            set { SetValue(ReminderIsActiveProperty, value); }
        }

        public static readonly BindableProperty ReminderStartDateProperty =
            BindableProperty.Create("ReminderStartDate", typeof(string), typeof(ReminderListCellView), string.Empty,
                                    BindingMode.OneWay, null, (b, o, n) => ((ReminderListCellView)b).ReminderStartDate = (string)n);
        public string ReminderStartDate
        {
            get { return (string)GetValue(ReminderStartDateProperty); }
            set { SetValue(ReminderStartDateProperty, value); }
        }

        public static readonly BindableProperty ReminderStartTimeProperty =
            BindableProperty.Create("ReminderStartTime", typeof(string), typeof(ReminderListCellView), string.Empty,
                                    BindingMode.OneWay, null, (b, o, n) => ((ReminderListCellView)b).ReminderStartTime = (string)n);
        public string ReminderStartTime
        {
            get { return (string)GetValue(ReminderStartTimeProperty); }
            set { SetValue(ReminderStartTimeProperty, value); }
        }

        #region EventHandlers
        /// <summary>
        /// The sender must be a StackLayout. The view model is looked up six Parent levels up and
        /// the ViewCell four levels up, so changing the nesting in the XAML breaks both lookups.
        /// </summary>
        public void SwitchToggled_Tapped(object sender, EventArgs e)
        {
            var senderStackLayout = sender as StackLayout;
            var vm = senderStackLayout.Parent.Parent.Parent.Parent.Parent.Parent.BindingContext as RemindersListPageViewModel;
            // The reminder comes from the ViewCell's binding context, which is the list item, not
            // from this control's bindable properties.
            var reminder = (Model.Reminder)(senderStackLayout.Parent.Parent.Parent.Parent as ViewCell).BindingContext;
            vm.ExecuteSwitchToggleCommand(reminder);
        }
        #endregion
    }
}
