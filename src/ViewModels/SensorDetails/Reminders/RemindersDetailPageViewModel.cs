/*
 * Shows one reminder of the selected sensor and lets the user switch it on or off, edit it, log
 * maintenance or delete it. The constructor fills the header from StorageContainer and the
 * reminder fields from tempValue. OnNavigatedTo fills the fields again when AddNewReminderPage
 * returns with "IsEdited". The switch and delete commands call APIController and show the shared
 * loader while they wait. When the server reports failure they show the same translated error
 * alert, and exceptions go to RaiseException. SelectedReminder is the state the commands share:
 * the switch reads and flips its IsActive, edit passes it on, and delete sends its id.
 */
using BralaRa.Common.Core;
using BralaRa.Common.SharedResources;
using BralaRa.Common.Utilities;
using BralaRa.Model;
using BralaRa.Services;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Globalization;
using System.Windows.Input;
using Xamarin.Forms;

namespace BralaRa.ViewModels.SensorDetails.Reminders
{
    /// <summary>
    /// Detail page of one reminder. The reminder arrives through StorageContainer.tempValue, which
    /// the list page sets before navigating here and AddNewReminderPage sets after an update
    /// (it then goes back with "IsEdited").
    /// </summary>
    public class RemindersDetailPageViewModel : VMBase
    {
        INavigationService _navigationService;
        IPageDialogService _pageDialogService;
        string _pageTitle;
        string _sensorName;
        string _facilityName;
        string _reminderTitle;
        string _reminderDescription;
        string _reminderInterval;
        string _reminderStartDate;
        string _reminderStartTime;
        bool _reminderIsActive;
        /// <summary>
        /// The reminder on screen; null when tempValue held no Reminder, and in that case the edit
        /// command does nothing.
        /// </summary>
        Reminder _selectedReminder;
        public string PageTitle
        {
            get
            {
                return _pageTitle;
            }
            set
            {
                if (_pageTitle != value)
                {
                    _pageTitle = value;
                    RaisePropertyChanged(nameof(PageTitle));
                }
            }
        }
        public string SensorName
        {
            get
            {
                return _sensorName;
            }
            set
            {
                if (_sensorName != value)
                {
                    _sensorName = value;
                    RaisePropertyChanged(nameof(SensorName));
                }
            }
        }
        public string FacilityName
        {
            get
            {
                return _facilityName;
            }
            set
            {
                if (_facilityName != value)
                {
                    _facilityName = value;
                    RaisePropertyChanged(nameof(FacilityName));
                }
            }
        }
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
        public string ReminderInterval
        {
            get
            {
                return _reminderInterval;
            }
            set
            {
                if (_reminderInterval != value)
                {
                    _reminderInterval = value;
                    RaisePropertyChanged(nameof(ReminderInterval));
                }
            }
        }
        public string ReminderStartDate
        {
            get
            {
                return _reminderStartDate;
            }
            set
            {
                if (_reminderStartDate != value)
                {
                    _reminderStartDate = value;
                    RaisePropertyChanged(nameof(ReminderStartDate));
                }
            }
        }
        public string ReminderStartTime
        {
            get
            {
                return _reminderStartTime;
            }
            set
            {
                if (_reminderStartTime != value)
                {
                    _reminderStartTime = value;
                    RaisePropertyChanged(nameof(ReminderStartTime));
                }
            }
        }
        /// <summary>
        /// Drives the switch, and shows the edit pencil and the bottom buttons only while the
        /// reminder is on.
        /// </summary>
        public bool ReminderIsActive
        {
            get
            {
                return _reminderIsActive;
            }
            set
            {
                if (_reminderIsActive != value)
                {
                    _reminderIsActive = value;
                    RaisePropertyChanged(nameof(ReminderIsActive));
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

        ICommand _reminderSwitchCommand;
        /// <summary>
        /// Each command is built on its first read and cached in its field, so every later read
        /// returns the same instance.
        /// </summary>
        public ICommand ReminderSwitchCommand
        {
            get
            {
                return _reminderSwitchCommand ??
                    (_reminderSwitchCommand = new Command
                        (() => { ReminderSwitchCommandExecute(); }));
            }
        }
        ICommand _editReminderCommand;
        public ICommand EditReminderCommand
        {
            get
            {
                return _editReminderCommand ??
                    (_editReminderCommand = new Command
                        (() => { EditReminderCommandExecute(); }));
            }
        }
        ICommand _logMaintenanceCommand;
        public ICommand LogMaintenanceCommand
        {
            get
            {
                return _logMaintenanceCommand ??
                    (_logMaintenanceCommand = new Command
                        (() => { LogMaintenanceCommandExecute(); }));
            }
        }
        ICommand _deleteReminderCommand;
        public ICommand DeleteReminderCommand
        {
            get
            {
                return _deleteReminderCommand ??
                    (_deleteReminderCommand = new Command
                        (() => { DeleteReminderCommandExecute(); }));
            }
        }
        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="navigationService"></param>
        /// <param name="pageDialogService"></param>
        public RemindersDetailPageViewModel(INavigationService navigationService, IPageDialogService pageDialogService) : base(navigationService)
        {
            _navigationService = navigationService;
            _pageDialogService = pageDialogService;
            BindNavigationBarItems();
            // tempValue is read here, in the constructor, so the list page must set it before
            // navigation starts. A value of any other type becomes null through the as cast.
            SetReminderValues(StorageContainer.Instance.tempValue as Reminder);
        }
        private void BindNavigationBarItems()
        {
            PageTitle = GlobalUtils.Instance.TranslateKeyText("sensorSubModule.pageTitle.ReminderDetails", GlobalVariables.LanguageResourceIds.SENSORSUBMODULE);
            FacilityName = StorageContainer.Instance.selectedPlantName;
            string sensorName = StorageContainer.Instance.selectedSensorName;
            // When the sensor has no name, its serial number is shown instead.
            SensorName = !String.IsNullOrEmpty(sensorName) ? sensorName : StorageContainer.Instance.selectedSensorSerialNumber;
        }
        /// <summary>
        /// Binds the reminder to the screen; the start is shown in local time.
        /// </summary>
        private void SetReminderValues(Reminder reminder)
        {
            try
            {
                // Assigned before the null check so a missing reminder also clears the previous
                // one; the text fields then keep their old values.
                SelectedReminder = reminder;
                if (reminder == null)
                    return;
                ReminderTitle = reminder.Title;
                ReminderDescription = reminder.Description;
                // Uses the list page's translation, so an interval reads the same on both pages.
                ReminderInterval = RemindersListPageViewModel.GetIntervalToShow(reminder.Interval);
                // The invariant culture keeps month abbreviations and AM/PM in English whatever
                // the device language. For example, a local start at 14:05 gives "02:05 PM",
                // because "hh" is the 12-hour clock.
                DateTime start = reminder.StartDateTime.ToLocalTime();
                ReminderStartDate = start.ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture);
                ReminderStartTime = start.ToString("hh:mm tt", CultureInfo.InvariantCulture);
                ReminderIsActive = reminder.IsActive;
            }
            catch (Exception ex)
            {
                RaiseException(ex.Message);
            }
        }
        /// <summary>
        /// The current state is sent and the server stores the opposite; the screen follows only
        /// after the server agreed.
        /// </summary>
        private async void ReminderSwitchCommandExecute()
        {
            try
            {
                LoaderPageHandler.Instance.StartLoader(GlobalUtils.Instance.TranslateKeyText("sensorSubModule.ReminderDetails.ReminderStateChange", GlobalVariables.LanguageResourceIds.SENSORSUBMODULE));
                if (await APIController.Instance.ToggleReminderStatus(SelectedReminder.ReminderId, SelectedReminder.IsActive))
                {
                    // The local object is flipped as well as the bound property, so a second tap
                    // sends the new current state and the server flips it back.
                    SelectedReminder.IsActive = !SelectedReminder.IsActive;
                    ReminderIsActive = SelectedReminder.IsActive;
                }
                else
                {
                    // The loader is stopped before the alert is awaited, so the alert is not left
                    // under it. The finally block stops it again, which covers the success and
                    // exception paths.
                    LoaderPageHandler.Instance.StopLoader();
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
        private async void EditReminderCommandExecute()
        {
            // Without a reminder there is nothing to edit.
            if (SelectedReminder == null)
                return;
            INavigationParameters param = new NavigationParameters();
            // The edit form receives the reminder under the key "reminder". This method does not
            // wait for a result; the refresh happens in OnNavigatedTo when the form returns.
            param.Add("reminder", SelectedReminder);
            await _navigationService.NavigateAsync("AddNewReminderPage", param);
        }
        private async void LogMaintenanceCommandExecute()
        {
            // Unlike edit, nothing about the reminder is passed along.
            await _navigationService.NavigateAsync("AddNewMaintenancePage");
        }
        /// <summary>
        /// Deletes after the user confirms, then goes back to the list, which reads the reminders
        /// again. On failure the error alert is shown and the page stays.
        /// </summary>
        private async void DeleteReminderCommandExecute()
        {
            try
            {
                // With both an accept and a cancel text, DisplayAlertAsync returns true only for
                // the accept button ("Yes"), so Cancel leaves the reminder untouched.
                var result = await _pageDialogService.DisplayAlertAsync(GlobalUtils.Instance.TranslateKeyText("Misc.Delete", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), GlobalUtils.Instance.TranslateKeyText("sensorSubModule.ReminderDetailsDeleteReminderConfirmation", GlobalVariables.LanguageResourceIds.SENSORSUBMODULE), GlobalUtils.Instance.TranslateKeyText("Misc.Yes", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), GlobalUtils.Instance.TranslateKeyText("Misc.Cancel", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
                if (result)
                {
                    LoaderPageHandler.Instance.StartLoader(GlobalUtils.Instance.TranslateKeyText("sensorSubModule.ReminderDetails.DeletingReminder", GlobalVariables.LanguageResourceIds.SENSORSUBMODULE));
                    // The id is sent as text; if there is no SelectedReminder, null is passed.
                    var reminderDel = await APIController.Instance.DeleteReminder(SelectedReminder?.ReminderId.ToString());
                    // Stopped before going back or showing the alert; the finally block stops it
                    // again for the exception path.
                    LoaderPageHandler.Instance.StopLoader();
                    if (reminderDel)
                    {
                        await _navigationService.GoBackAsync();
                    }
                    else
                    {
                        // The page stays with the same reminder, so the user can try again.
                        await DisplayAlert(GlobalUtils.Instance.TranslateKeyText("Misc.Error", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), GlobalUtils.Instance.TranslateKeyText("Misc.SomethingWentWrong", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), GlobalUtils.Instance.TranslateKeyText("Misc.Ok", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
                    }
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
        /// <summary>
        /// Back from AddNewReminderPage after an update ("IsEdited"): the updated reminder is in
        /// StorageContainer.tempValue.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Other returns, such as from the maintenance form, carry no "IsEdited" and leave the
            // fields as they are.
            if (parameters != null && parameters.ContainsKey("IsEdited"))
            {
                SetReminderValues(StorageContainer.Instance.tempValue as Reminder);
            }
        }
        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            // Stops any loader a command left running, so it does not stay over the next page.
            LoaderPageHandler.Instance.StopLoader();
        }
    }
}
