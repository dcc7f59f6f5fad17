/*
 * Shows a reminder that arrives as a notification and lets the user switch it on or off or delete
 * it. The constructor takes the reminder object from StorageContainer and copies its title,
 * description and id into bindable properties. The state label and bell icon start with the
 * "Disable" text and its icon. Toggling sends the current IsActive value to the backend and, on
 * success, flips the local flag and the label and icon to match. Deleting asks for confirmation,
 * calls the backend with the id text, and then goes to the live data page.
 */
using System;
using System.Windows.Input;
using BralaRa.Common.Core;
using BralaRa.Common.SharedResources;
using BralaRa.Common.Utilities;
using BralaRa.Model;
using BralaRa.Services;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;

namespace BralaRa.ViewModels.SensorDetails.Reminders
{
    public class ReminderNotificationPageViewModel: VMBase
    {
        INavigationService _navigationService;
        IPageDialogService _pageDialogService;
        string _reminderTitle;
        string _reminderDescription;
        /// <summary>
        /// Text form of SelectedReminder.ReminderId, sent as is to DeleteReminder; it stays null
        /// when no reminder was stored.
        /// </summary>
        string _reminderId;
        string _reminderState;
        string _iconReminderState;
        /// <summary>
        /// The reminder shown on the page. The toggle command reads and flips its IsActive flag
        /// directly.
        /// </summary>
        Reminder _selectedReminder;
        public string ReminderTitle
        {
            get
            {
                return _reminderTitle;
            }
            set
            {
                if (_reminderTitle != value)
                {
                    _reminderTitle = value;
                    RaisePropertyChanged(nameof(ReminderTitle));
                }
            }
        }
        public string ReminderDescription
        {
            get
            {
                return _reminderDescription;
            }
            set
            {
                if (_reminderDescription != value)
                {
                    _reminderDescription = value;
                    RaisePropertyChanged(nameof(ReminderDescription));
                }
            }
        }
        public string ReminderId
        {
            get
            {
                return _reminderId;
            }
            set
            {
                if (_reminderId != value)
                {
                    _reminderId = value;
                    RaisePropertyChanged(nameof(ReminderId));
                }
            }
        }
        public string ReminderState
        {
            get
            {
                return _reminderState;
            }
            set
            {
                if (_reminderState != value)
                {
                    _reminderState = value;
                    RaisePropertyChanged(nameof(ReminderState));
                }
            }
        }
        public string IconReminderState
        {
            get
            {
                return _iconReminderState;
            }
            set
            {
                if (_iconReminderState != value)
                {
                    _iconReminderState = value;
                    RaisePropertyChanged(nameof(IconReminderState));
                }
            }
        }
        public Reminder SelectedReminder
        {
            get
            {
                return _selectedReminder;
            }
            set
            {
                if (_selectedReminder != value)
                {
                    _selectedReminder = value;
                    RaisePropertyChanged(nameof(SelectedReminder));
                }
            }
        }

        ICommand _gotoDashboardPageCommand;
        /// <summary>
        /// Command to execute when Gotodashboardpage command is invoked
        /// </summary>
        public ICommand GotoDashboardPageCommand
        {
            get
            {
                return _gotoDashboardPageCommand ??
                    (_gotoDashboardPageCommand = new Command
                        (() => { ExecuteGotoDashboardPageCommand(); }));
            }
        }
        ICommand _deleteReminderCommand;
        /// <summary>
        /// Asks for confirmation before deleting; choosing cancel does nothing.
        /// </summary>
        public ICommand DeleteReminderCommand
        {
            get
            {
                return _deleteReminderCommand ??
                    (_deleteReminderCommand = new Command
                        (() => { DeleteReminderCommandExecute(); }));
            }
        }
        ICommand _reminderEnableDisableCommand;
        /// <summary>
        /// Switches the reminder on or off through the backend and updates the label and bell icon
        /// to match.
        /// </summary>
        public ICommand ReminderEnableDisableCommand
        {
            get
            {
                return _reminderEnableDisableCommand ??
                    (_reminderEnableDisableCommand = new Command
                        (() => { ReminderEnableDisableCommandExecute(); }));
            }
        }
        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="navigationService"></param>
        /// <param name="pageDialogService"></param>
        public ReminderNotificationPageViewModel(INavigationService navigationService, IPageDialogService pageDialogService) : base(navigationService)
        {
            _navigationService = navigationService;
            _pageDialogService = pageDialogService;
            // The "as" cast gives null when the stored object is missing or not a Reminder, which
            // leaves the text fields empty.
            SelectedReminder = StorageContainer.Instance.reminderNotificationObject as Reminder;
            SetNotificationValues();
        }
        /// <summary>
        /// Method to bind the values to the screen components
        /// </summary>
        private void SetNotificationValues()
        {
            try
            {
                if (SelectedReminder != null)
                {
                    ReminderTitle = SelectedReminder.Title;
                    ReminderDescription = SelectedReminder.Description;
                    ReminderId = SelectedReminder.ReminderId.ToString();
                }
                // Runs even with no reminder, so the label and icon are always set.
                SetInitialNotificationConditions();
            }
            catch (Exception ex)
            {
                RaiseException(ex.Message);
            }
        }
        private void SetInitialNotificationConditions()
        {
            // Set without reading SelectedReminder.IsActive, so the page always opens showing the
            // "Disable" text and icon.
            ReminderState = GlobalUtils.Instance.TranslateKeyText("Misc.Disable", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE);
            IconReminderState = "icon_disable_bell_white.jpg";
        }
        private async void ReminderEnableDisableCommandExecute()
        {
            try
            {
                LoaderPageHandler.Instance.StartLoader(GlobalUtils.Instance.TranslateKeyText("sensorSubModule.ReminderDetails.ReminderStateChange", GlobalVariables.LanguageResourceIds.SENSORSUBMODULE));
                // The value before the toggle is what gets sent to the backend; the local flag is
                // flipped only after the call reports success.
                var IsActive = SelectedReminder.IsActive;
                var reminderId = SelectedReminder.ReminderId;
                // If SelectedReminder is null, reading it above throws, and the catch block
                // reports the message instead.
                var isToggled = await APIController.Instance.ToggleReminderStatus(reminderId, IsActive);
                if (isToggled)
                {
                    // The flag is inverted first, so the alert, label and icon follow the new
                    // state: a reminder switched on shows "Reminder is On" and offers "Disable".
                    SelectedReminder.IsActive = !SelectedReminder.IsActive;
                    if (SelectedReminder.IsActive)
                    {
                        await DisplayAlert("Successful", "Reminder is On", "Ok");
                        IconReminderState = "icon_disable_bell_white.jpg";
                        ReminderState = GlobalUtils.Instance.TranslateKeyText("Misc.Disable", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE);
                    }
                    else
                    {
                        await DisplayAlert("Successful", "Reminder is Off", "Ok");
                        ReminderState = GlobalUtils.Instance.TranslateKeyText("Misc.Enable", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE);
                        IconReminderState = "icon_enable_bell_white.jpg";
                    }
                }
                else
                {
                    // On failure the flag, label and icon stay as they were.
                    await DisplayAlert(GlobalUtils.Instance.TranslateKeyText("Misc.Error", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), GlobalUtils.Instance.TranslateKeyText("Misc.SomethingWentWrong", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), GlobalUtils.Instance.TranslateKeyText("Misc.Ok", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
                }
            }
            catch (Exception ex)
            {
                RaiseException(ex.Message);
            }
            finally
            {
                LoaderPageHandler.Instance.StopLoader();
            }
        }
        private async void DeleteReminderCommandExecute()
        {
            try
            {
                var result = await _pageDialogService.DisplayAlertAsync(GlobalUtils.Instance.TranslateKeyText("Misc.Delete", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), GlobalUtils.Instance.TranslateKeyText("sensorSubModule.ReminderDetailsDeleteReminderConfirmation", GlobalVariables.LanguageResourceIds.SENSORSUBMODULE), GlobalUtils.Instance.TranslateKeyText("Misc.Yes", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), GlobalUtils.Instance.TranslateKeyText("Misc.Cancel", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
                if (result)
                {
                    LoaderPageHandler.Instance.StartLoader(GlobalUtils.Instance.TranslateKeyText("sensorSubModule.ReminderDetails.DeletingReminder", GlobalVariables.LanguageResourceIds.SENSORSUBMODULE));
                    // Sends the id as text, taken from the ReminderId property rather than from
                    // SelectedReminder.
                    var reminderDel = await APIController.Instance.DeleteReminder(this.ReminderId);
                    if (reminderDel)
                    {
                        LoaderPageHandler.Instance.StopLoader();
                    }
                    else
                    {
                        LoaderPageHandler.Instance.StopLoader();
                        await DisplayAlert(GlobalUtils.Instance.TranslateKeyText("Misc.Error", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), GlobalUtils.Instance.TranslateKeyText("Misc.SomethingWentWrong", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), GlobalUtils.Instance.TranslateKeyText("Misc.Ok", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
                    }
                    // Navigates to the live data page after both a successful and a failed delete.
                    ExecuteGotoDashboardPageCommand();
                }
            }
            catch (Exception ex)
            {
                RaiseException(ex.Message);
            }
            finally
            {
                // Closes the loader on every path, including when the user cancels before the
                // loader was started.
                LoaderPageHandler.Instance.StopLoader();
            }
        }
        /// <summary>
        /// Method to execute the GotoDashboardPageCommand commnad
        /// </summary>
        private async void ExecuteGotoDashboardPageCommand()
        {
            // The leading slash makes Prism treat this as an absolute URI, so the navigation stack
            // is rebuilt from the master-detail page down to the live data page.
            await _navigationService.NavigateAsync("/BralaRaMasterDetailPage/NavigationPage/LiveDataPage");
        }
        /// <summary>
        /// Adds nothing to the base behaviour; all values are set in the constructor.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
        }
        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
        }
    }
}
