/*
 * Backs the page that creates a new reminder or edits an existing one for the sensor currently
 * selected in the app. The constructor fills the fixed interval list. It then starts reading the
 * signed-in user's id and name from secure storage without waiting for them, and prefills the date
 * and time with the current local time. OnNavigatedTo then either loads a passed reminder for
 * editing or prefills the title and description for a new one. Title and interval setters rerun
 * ValidateMandatoryFields, which drives EnableSaveButton and so the save command. Saving rebuilds
 * the start instant from the date and time text, maps the chosen interval to a backend token, and
 * calls create or update depending on ReminderId.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Input;
using BralaRa.Common.Core;
using BralaRa.Common.SharedResources;
using BralaRa.Common.Utilities;
using BralaRa.Model;
using BralaRa.Services;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace BralaRa.ViewModels.SensorDetails.Reminders
{
    /// <summary>
    /// View model for Adding a new reminder page
    /// </summary>
    public class AddNewReminderPageViewModel : VMBase
    {
        INavigationService _navigationService;
        IPageDialogService _dialog;
        string _reminderTitle;
        string _reminderDescription;
        string _reminderDate;
        string _reminderTime;
        List<Intervals> _intervalList;
        Intervals _intervalSelected;
        string _intervalName;
        bool _enableSaveButton;
        /// <summary>
        /// Filled asynchronously by GetCurrentUserDetail from the stored "sub" value with its first
        /// six characters removed; stays null when nothing is stored.
        /// </summary>
        string _userID;
        string _createdBy;
        string _sensorName;
        string _facilityName;
        /// <summary>
        /// Zero means a new reminder and sends save to CreateNewReminder; OnNavigatedTo sets a
        /// nonzero id in edit mode, which sends save to UpdateReminder instead.
        /// </summary>
        public int ReminderId { get; set; }
        /// <summary>
        /// Each change reruns ValidateMandatoryFields, so clearing the title, or leaving only
        /// spaces in it, turns the save button off again.
        /// </summary>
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
                    ValidateMandatoryFields();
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
        /// <summary>
        /// Held as "dd-MMM-yyyy" text with invariant English month abbreviations.
        /// ExecuteSaveReminderCommand parses exactly this format back, so text in any other shape
        /// makes saving fail.
        /// </summary>
        public string ReminderDate
        {
            get
            {
                return _reminderDate;
            }
            set
            {
                if (_reminderDate != value)
                {
                    _reminderDate = value;
                    RaisePropertyChanged(nameof(ReminderDate));
                }
            }
        }
        /// <summary>
        /// Held as 12-hour "hh:mm tt" text such as "02:30 PM". Save reads it back with the
        /// invariant AM/PM markers.
        /// </summary>
        public string ReminderTime
        {
            get
            {
                return _reminderTime;
            }
            set
            {
                if (_reminderTime != value)
                {
                    _reminderTime = value;
                    RaisePropertyChanged(nameof(ReminderTime));
                }
            }
        }
        public List<Intervals> IntervalList
        {
            get
            {
                return _intervalList;
            }
            set
            {
                if (_intervalList != value)
                {
                    _intervalList = value;
                    RaisePropertyChanged(nameof(IntervalList));
                }
            }
        }
        /// <summary>
        /// Setting a non-null item copies its English key into IntervalName before notifying, and
        /// that setter also revalidates. Setting null keeps the old IntervalName, but validation
        /// still fails because it checks IntervalSelected itself.
        /// </summary>
        public Intervals IntervalSelected
        {
            get
            {
                return _intervalSelected;
            }
            set
            {
                if (_intervalSelected != value)
                {
                    _intervalSelected = value;
                    if (IntervalSelected != null)
                    {
                        IntervalName = IntervalSelected.IntervalName;
                    }
                    RaisePropertyChanged(nameof(IntervalSelected));
                    ValidateMandatoryFields();
                }
            }
        }
        public string IntervalName
        {
            get
            {
                return _intervalName;
            }
            set
            {
                if (_intervalName != value)
                {
                    _intervalName = value;
                    RaisePropertyChanged(nameof(IntervalName));
                    ValidateMandatoryFields();
                }
            }
        }
        /// <summary>
        /// Unlike the other setters this one has no equality check, so every assignment raises a
        /// change notification. The value is also the save command's CanExecute result.
        /// </summary>
        public bool EnableSaveButton
        {
            get
            {
                return _enableSaveButton;
            }
            set
            {
                _enableSaveButton = value;
                RaisePropertyChanged(nameof(EnableSaveButton));
            }
        }
        public string UserID
        {
            get
            {
                return _userID;
            }
            set
            {
                if (_userID != value)
                {
                    _userID = value;
                    RaisePropertyChanged(nameof(UserID));
                }
            }
        }
        public string CreatedBy
        {
            get
            {
                return _createdBy;
            }
            set
            {
                if (_createdBy != value)
                {
                    _createdBy = value;
                    RaisePropertyChanged(nameof(CreatedBy));
                }
            }
        }
        public string SensorName
        {
            set
            {
                if (_sensorName != value)
                {
                    _sensorName = value;
                    RaisePropertyChanged(nameof(SensorName));
                }
            }
            get
            {
                return _sensorName;
            }
        }
        public string FacilityName
        {
            set
            {
                if (_facilityName != value)
                {
                    _facilityName = value;
                    RaisePropertyChanged(nameof(FacilityName));
                }
            }
            get
            {
                return _facilityName;
            }
        }
        ICommand _saveReminderCommand;
        /// <summary>
        /// Command that gets fired when the save button of the Add/Edit Reminder page is clicked.
        /// </summary>
        public ICommand SaveReminderCommand
        {
            // Built once on first access. Its CanExecute reads EnableSaveButton each time the
            // command is queried rather than holding a copy.
            get
            {
                return _saveReminderCommand ??
                    (_saveReminderCommand = new Command
                        (() => { ExecuteSaveReminderCommand(); },
                            () => { return EnableSaveButton; }));
            }
        }
        ICommand _cancelReminderCommand;
        /// <summary>
        /// Command that gets fired when the cancel button of the Add/Edit Reminder page is clicked.
        /// </summary>
        public ICommand CancelReminderCommand
        {
            get
            {
                return _cancelReminderCommand ??
                    (_cancelReminderCommand = new Command
                        (() => { ExecuteCancelReminderCommand(); }));
            }
        }
        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="navigationService"></param>
        /// <param name="dialog"></param>
        public AddNewReminderPageViewModel(INavigationService navigationService, IPageDialogService dialog) : base(navigationService)
        {
            // Order matters here: the interval list must exist before OnNavigatedTo matches an
            // edited reminder against it, and the default date and time are written only while
            // both are still null.
            _navigationService = navigationService;
            _dialog = dialog;
            PopulateIntervalList();
            // Runs as async void and is not awaited, so UserID and CreatedBy may be filled in
            // after the constructor has already returned.
            GetCurrentUserDetail();
            SetCurrentTimeAsReminderTime();
        }
        /// <summary>
        /// Method to populate the reminder interval list
        /// </summary>
        private void PopulateIntervalList()
        {
            // Each entry pairs an English key (IntervalName), which GetBackendIntervalName
            // switches on, with translated text (IntervalToShow) for display. A new entry needs a
            // matching case there, or saving sends the empty result of its default branch.
            _intervalList = new List<Intervals>
            {
                new Intervals
                {
                    IntervalName = "Single Occurrence",
                    IntervalToShow = GlobalUtils.Instance.TranslateKeyText("sensorSubModule.Reminder.Occurence.OneTimeEvent", GlobalVariables.LanguageResourceIds.SENSORSUBMODULE)
                },
                new Intervals
                {
                    IntervalName = "Daily",
                    IntervalToShow = GlobalUtils.Instance.TranslateKeyText("sensorSubModule.Reminder.Occurence.Daily", GlobalVariables.LanguageResourceIds.SENSORSUBMODULE)
                },
                new Intervals { IntervalName = "Weekly",
                                IntervalToShow = GlobalUtils.Instance.TranslateKeyText("sensorSubModule.Reminder.Occurence.Weekly", GlobalVariables.LanguageResourceIds.SENSORSUBMODULE)
                },
                new Intervals { IntervalName = "Bi-weekly",
                                IntervalToShow = GlobalUtils.Instance.TranslateKeyText("sensorSubModule.Reminder.Occurence.Bi-Weekly", GlobalVariables.LanguageResourceIds.SENSORSUBMODULE)
                },
                new Intervals { IntervalName = "Monthly",
                                IntervalToShow = GlobalUtils.Instance.TranslateKeyText("sensorSubModule.Reminder.Occurence.Monthly", GlobalVariables.LanguageResourceIds.SENSORSUBMODULE)
                },
                new Intervals { IntervalName = "Quarterly",
                                IntervalToShow = GlobalUtils.Instance.TranslateKeyText("sensorSubModule.Reminder.Occurence.Quarterly", GlobalVariables.LanguageResourceIds.SENSORSUBMODULE)
                },
                new Intervals { IntervalName = "Yearly",
                                IntervalToShow = GlobalUtils.Instance.TranslateKeyText("sensorSubModule.Reminder.Occurence.Yearly", GlobalVariables.LanguageResourceIds.SENSORSUBMODULE)
                }
            };
        }
        /// <summary>
        /// Get the User details of currently logged in user
        /// </summary>
        private async void GetCurrentUserDetail()
        {
            // Secure storage yields null when the key is absent. That null skips the trim below
            // and leaves UserID unset.
            var userIdIfExists = await SecureStorage.GetAsync("sub");
            // The first six characters of the stored value are dropped and the rest is kept as the
            // user id.
            userIdIfExists = userIdIfExists != null ? userIdIfExists.Substring(6) : null;
            if (userIdIfExists != null)
            {
                UserID = userIdIfExists;
            }
            var createdByIfExists = await SecureStorage.GetAsync("name");

            // Assigned even when the stored name is missing, in which case CreatedBy becomes null.
            CreatedBy = createdByIfExists;
        }
        /// <summary>
        /// Method which sets the current time as the reminder time
        /// </summary>
        private void SetCurrentTimeAsReminderTime()
        {
            // Fills the fields only when both are unset. In edit mode OnNavigatedTo overwrites
            // them afterwards with the reminder's own values.
            if ((ReminderDate == null) && (ReminderTime == null))
            {
                DateTime dateTimeInLocal = DateTime.Now;
                dateTimeInLocal = dateTimeInLocal.ToLocalTime();
                // These formats are the ones ExecuteSaveReminderCommand parses back. Like that
                // parse, ToString here uses the invariant culture, so the device's month names
                // and AM/PM markers do not change the text.
                ReminderDate = dateTimeInLocal.ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture);
                dateTimeInLocal = DateTime.Now;
                dateTimeInLocal = dateTimeInLocal.ToLocalTime();
                ReminderTime = dateTimeInLocal.ToString("hh:mm tt", CultureInfo.InvariantCulture);
            }
        }
        /// <summary>
        /// Validating the mandatory fields
        /// </summary>
        private void ValidateMandatoryFields()
        {
            // Save is enabled only when the title holds at least one non-whitespace character and
            // an interval is chosen. Description, date and time are never checked here.
            if (VerifyStringRegexMatch(ReminderTitle, "^(?!\\s*$).+") &&
                IntervalName != null && IntervalSelected != null)
            {
                EnableSaveButton = true;
            }
            else
            {
                EnableSaveButton = false;
            }
        }
        /// <summary>
        /// Checks the the regex and return result
        /// </summary>
        /// <param name="strIn"></param>
        /// <param name="REGEX"></param>
        /// <returns></returns>
        private bool VerifyStringRegexMatch(string strIn, string REGEX)
        {
            // Null, empty or whitespace-only input is rejected before the regex runs.
            if (String.IsNullOrWhiteSpace(strIn))
                return false;
            try
            {
                // The 250 ms limit bounds how long a single match may take; IgnoreCase has no
                // effect on the pattern used here.
                if (Regex.IsMatch(strIn, REGEX,
                                  RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250)))
                    return true;
                else
                    return false;
            }
            catch (RegexMatchTimeoutException) // Timeout occurred
            {
                // A match that runs past the limit counts as a failed check, which keeps save
                // disabled.
                return false;
            }
        }
        /// <summary>
        /// Method to select the backend interval names
        /// </summary>
        /// <param name="interval"></param>
        /// <returns>Selected interval name</returns>
        private Intervals GetBackendIntervalName(string interval)
        {
            Intervals selectedInterval = new Intervals();
            switch (interval)
            {
                case "Single Occurrence":
                    selectedInterval.IntervalName = "ONE_TIME_EVENT";
                    selectedInterval.IntervalToShow = GlobalUtils.Instance.TranslateKeyText("sensorSubModule.Reminder.Occurence.OneTimeEvent", GlobalVariables.LanguageResourceIds.SENSORSUBMODULE);
                    break;
                case "Daily":
                    selectedInterval.IntervalName = "DAILY";
                    selectedInterval.IntervalToShow = GlobalUtils.Instance.TranslateKeyText("sensorSubModule.Reminder.Occurence.Daily", GlobalVariables.LanguageResourceIds.SENSORSUBMODULE);
                    break;
                case "Weekly":
                    selectedInterval.IntervalName = "WEEKLY";
                    selectedInterval.IntervalToShow = GlobalUtils.Instance.TranslateKeyText("sensorSubModule.Reminder.Occurence.Weekly", GlobalVariables.LanguageResourceIds.SENSORSUBMODULE);
                    break;
                case "Bi-weekly":
                    selectedInterval.IntervalName = "FORTNIGHTLY";
                    selectedInterval.IntervalToShow = GlobalUtils.Instance.TranslateKeyText("sensorSubModule.Reminder.Occurence.Bi-Weekly", GlobalVariables.LanguageResourceIds.SENSORSUBMODULE);
                    break;
                case "Monthly":
                    selectedInterval.IntervalName = "MONTHLY";
                    selectedInterval.IntervalToShow = GlobalUtils.Instance.TranslateKeyText("sensorSubModule.Reminder.Occurence.Monthly", GlobalVariables.LanguageResourceIds.SENSORSUBMODULE);
                    break;
                case "Quarterly":
                    selectedInterval.IntervalName = "QUATERLY";
                    selectedInterval.IntervalToShow = GlobalUtils.Instance.TranslateKeyText("sensorSubModule.Reminder.Occurence.Quarterly", GlobalVariables.LanguageResourceIds.SENSORSUBMODULE);
                    break;
                case "Yearly":
                    selectedInterval.IntervalName = "YEARLY";
                    selectedInterval.IntervalToShow = GlobalUtils.Instance.TranslateKeyText("sensorSubModule.Reminder.Occurence.Yearly", GlobalVariables.LanguageResourceIds.SENSORSUBMODULE);
                    break;
                default:
                    break;
            }
            return selectedInterval;
        }
        /// <summary>
        /// Method to handle cancel button operation
        /// </summary>
        private void ExecuteCancelReminderCommand()
        {
            NavigateToPreviousPage();
        }
        /// <summary>
        /// Method to navigate to the previous page
        /// </summary>
        private async void NavigateToPreviousPage()
        {
            // Returns without navigation parameters, unlike the successful update path, which
            // passes IsEdited.
            await _navigationService.GoBackAsync();
        }
        /// <summary>
        /// Method to handle save button operation
        /// </summary>
        private void ExecuteSaveReminderCommand()
        {
            try
            {
                // Cleared before any work is done. If parsing below throws, the button stays off
                // until a title or interval change revalidates.
                EnableSaveButton = false;

                // The equipment id comes from the shared StorageContainer's latest live value, not
                // from navigation parameters.
                string newReminderEquipmentIotId = StorageContainer.Instance.newliveValue.SensorEquipmentIotId;
                string extractedDate = DateTime.ParseExact(ReminderDate,
                    "dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture).ToString("dd MM yyyy");
                string timeZone = TimeZoneInfo.Local.Id;
                string dateWithTimeZone = extractedDate + " " + timeZone;
                string convertedTime = String.Empty;
                DateTime dateTime = DateTime.ParseExact(ReminderTime,
                    "h:mm tt", System.Globalization.CultureInfo.InvariantCulture);
                string completeTime = dateTime.ToString("HH:mm:ss");
                // IntervalSelected is non-null here because the command is enabled only when
                // validation saw a selected interval.
                Intervals newReminderInterval = GetBackendIntervalName(IntervalSelected.IntervalName);
                Reminder reminder = new Reminder();
                reminder.Title = ReminderTitle;
                reminder.Description = ReminderDescription;
                // The start instant is rebuilt from the two display strings. ReminderDate is
                // re-read as "dd-MMM-yyyy" with English month abbreviations and turned into
                // "dd/MM/yyyy" with the invariant culture (so "/" is not the device's date
                // separator), then joined with ReminderTime and parsed as "dd/MM/yyyy hh:mm tt".
                // Any change to the formats written in SetCurrentTimeAsReminderTime or
                // OnNavigatedTo must be mirrored here, or ParseExact throws and the catch below
                // reports the message instead of saving.
                DateTime reminderStart = DateTime.ParseExact(
                                            $"{DateTime.ParseExact(ReminderDate, "dd-MMM-yyyy", System.Globalization.CultureInfo.InvariantCulture).ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture).Replace('-', '/')} {ReminderTime}",
                                            "dd/MM/yyyy hh:mm tt", System.Globalization.CultureInfo.InvariantCulture);
                // Converts the local start time to UTC; OnNavigatedTo turns it back into local
                // time when the reminder is edited later.
                reminder.StartDateTime = reminderStart.ToUniversalTime();
                reminder.Interval = newReminderInterval.IntervalName;
                reminder.ReminderIntervalToShow = newReminderInterval.IntervalToShow;
                reminder.ReminderId = 0;
                reminder.IsActive = true;
                reminder.CreatedBy = CreatedBy;
                reminder.UserId = UserID;
                reminder.EquipmentIotId = newReminderEquipmentIotId;
                // A nonzero id loaded in edit mode replaces the 0 set above, so the backend
                // updates that reminder instead of creating a new one.
                if (ReminderId != 0)
                {
                    reminder.ReminderId = ReminderId;
                    UpdateReminder(reminder);
                }
                else
                {
                    CreateNewReminder(reminder);
                }
            }
            catch (Exception ex)
            {
                RaiseException(ex.Message);
            }
        }
        /// <summary>
        /// Method to call the backend to create a new reminder
        /// </summary>
        /// <param name="reminder"></param>
        private async void CreateNewReminder(Reminder reminder)
        {
            try
            {
                LoaderPageHandler.Instance.StartLoader("Creating new reminder");
                var isSuccessful = await APIController.Instance.CreateNewReminderAsync(reminder);
                if (isSuccessful)
                {
                    LoaderPageHandler.Instance.StopLoader();
                    NavigateToPreviousPage();
                }
                else
                {
                    LoaderPageHandler.Instance.StopLoader();
                    await DisplayAlert(GlobalUtils.Instance.TranslateKeyText("Misc.Error", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), GlobalUtils.Instance.TranslateKeyText("Misc.SomethingWentWrong", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), GlobalUtils.Instance.TranslateKeyText("Misc.Ok", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
                    // A failed create still leaves the page after the error alert, so the typed
                    // values are discarded.
                    NavigateToPreviousPage();
                }
            }
            catch (Exception ex)
            {
                RaiseException(ex.Message);
            }
            finally
            {
                // Stops the loader again so it also closes on the exception path; on the other
                // paths it was already stopped before navigating.
                LoaderPageHandler.Instance.StopLoader();
            }
        }
        /// <summary>
        /// Method to call the backend to update the reminder details
        /// </summary>
        /// <param name="reminder"></param>
        private async void UpdateReminder(Reminder reminder)
        {
            try
            {
                LoaderPageHandler.Instance.StartLoader(GlobalUtils.Instance.TranslateKeyText("Misc.Loader.UpdatingText", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
                var isSuccessful = await APIController.Instance.UpdateReminderDetailsAsync(reminder);
                if (isSuccessful)
                {
                    StorageContainer.Instance.tempValue = reminder;
                    LoaderPageHandler.Instance.StopLoader();
                    INavigationParameters param = new NavigationParameters();
                    param.Add("IsEdited", true);
                    await _navigationService.GoBackAsync(param);
                }
                else
                {
                    LoaderPageHandler.Instance.StopLoader();
                    await DisplayAlert(GlobalUtils.Instance.TranslateKeyText("Misc.Error", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), GlobalUtils.Instance.TranslateKeyText("Misc.SomethingWentWrong", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), GlobalUtils.Instance.TranslateKeyText("Misc.Ok", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
                    NavigateToPreviousPage();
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
        /// Method that sets the Facility name and Sensor name on the top navigation bar
        /// </summary>
        private void BindNavigationBarItems()
        {
            // The sensor label falls back to the serial number when the stored sensor name is null
            // or empty.
            FacilityName = StorageContainer.Instance.selectedPlantName;
            string sensorName = StorageContainer.Instance.selectedSensorName;
            if (!String.IsNullOrEmpty(sensorName))
            {
                SensorName = sensorName;
            }
            else
            {
                SensorName = StorageContainer.Instance.selectedSensorSerialNumber;
            };
        }
        /// <summary>
        /// View model on navigated to method
        /// </summary>
        /// <param name="parameters"></param>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                BindNavigationBarItems();
                // A "reminder" parameter selects edit mode; without it the page adds a new
                // reminder.
                if (parameters.ContainsKey("reminder"))
                {
                    Title = GlobalUtils.Instance.TranslateKeyText("sensorSubModule.pageTitle.EditReminder", GlobalVariables.LanguageResourceIds.SENSORSUBMODULE);
                    // Setting ReminderTitle here runs validation. Save becomes enabled only after
                    // the interval loop below finds a match.
                    var newReminder = (Reminder)parameters["reminder"];
                    ReminderId = newReminder.ReminderId;
                    ReminderTitle = newReminder.Title;
                    ReminderDescription = newReminder.Description;
                    // The stored start time is formatted with the current culture and parsed back,
                    // which leaves its Kind unspecified. ToLocalTime treats an unspecified value
                    // as UTC, matching the UTC value written on save.
                    DateTime startForDate = Convert.ToDateTime(newReminder.StartDateTime.ToString());
                    DateTime startForTime = Convert.ToDateTime(newReminder.StartDateTime.ToString());
                    string date = startForDate.ToLocalTime().ToString("dd-MMM-yyyy",
                                        CultureInfo.InvariantCulture);
                    string time = startForTime.ToLocalTime().ToString("hh:mm tt",
                                        CultureInfo.InvariantCulture);
                    ReminderDate = date;
                    ReminderTime = time;
                    string reminderInterval = newReminder.Interval;
                    // The reminder carries the backend token ("FORTNIGHTLY"), so each display key
                    // is turned into its token before comparing. A token that matches none leaves
                    // no interval selected, so save stays disabled until the user picks one.
                    foreach (var item in IntervalList)
                    {
                        if (GetBackendIntervalName(item.IntervalName).IntervalName == reminderInterval)
                        {
                            IntervalSelected = item;
                            break;
                        }
                    }
                }
                else
                {
                    Title = GlobalUtils.Instance.TranslateKeyText("sensorSubModule.pageTitle.AddReminder", GlobalVariables.LanguageResourceIds.SENSORSUBMODULE);
                    if (parameters.ContainsKey("Title"))
                    {
                        string title = (string)parameters["Title"];
                        // Titles passed in are cut to their first 50 characters, so a 60-character
                        // title keeps characters 1 to 50.
                        if (title.Length > 50)
                        {
                            title = title.Substring(0, 50);
                        }
                        ReminderTitle = title;
                    }
                    if (parameters.ContainsKey("Description"))
                    {
                        string description = (string)parameters["Description"];
                        // Descriptions are likewise cut to their first 350 characters.
                        if (description.Length > 350)
                        {
                            description = description.Substring(0, 350);
                        }
                        ReminderDescription = description;
                    }
                }


            }
            catch (Exception ex)
            {
                // A bad cast of a parameter, or a failed date conversion, ends up here as a
                // message instead of a crash.
                RaiseException(ex.Message);
            }
        }
        /// <summary>
        /// View model on navigated from method
        /// </summary>
        /// <param name="parameters"></param>
        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            // Closes any loader still open when the user leaves the page.
            LoaderPageHandler.Instance.StopLoader();
        }
    }
}
