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
using Xamarin.Essentials;
using Xamarin.Forms;

namespace BralaRa.ViewModels.SensorDetails.Maintenance
{
    /// <summary>
    /// View model for logging a maintenance action on the sensor in StorageContainer.Instance.newliveValue
    /// </summary>
    public class AddNewMaintenancePageViewModel : VMBase
    {
        /// <summary>
        /// Key of the last picker entry, which lets the user type the title.
        /// </summary>
        public const string OtherMaintenanceKey = "Other";

        INavigationService _navigationService;
        List<SuggestedMaintenanceKeyValue> _maintenanceTitleList;
        SuggestedMaintenanceKeyValue _maintenanceTitleSelected;
        bool _enableTitleEntry;
        string _maintenanceTitle;
        string _maintenanceDescription;
        string _maintenanceDate;
        string _maintenanceTime;
        string _serviceBy;
        bool _enableSaveButton;
        string _userID;
        string _sensorName;
        string _facilityName;
        public List<SuggestedMaintenanceKeyValue> MaintenanceTitleList
        {
            get
            {
                return _maintenanceTitleList;
            }
            set
            {
                if (_maintenanceTitleList != value)
                {
                    _maintenanceTitleList = value;
                    RaisePropertyChanged(nameof(MaintenanceTitleList));
                }
            }
        }
        public SuggestedMaintenanceKeyValue MaintenanceTitleSelected
        {
            get
            {
                return _maintenanceTitleSelected;
            }
            set
            {
                if (_maintenanceTitleSelected != value)
                {
                    _maintenanceTitleSelected = value;
                    // Only the "other" entry shows the entry for a typed title.
                    EnableTitleEntry = value != null && value.MaintenanceKey == OtherMaintenanceKey;
                    RaisePropertyChanged(nameof(MaintenanceTitleSelected));
                    ValidateMandatoryFields();
                }
            }
        }
        public bool EnableTitleEntry
        {
            get
            {
                return _enableTitleEntry;
            }
            set
            {
                if (_enableTitleEntry != value)
                {
                    _enableTitleEntry = value;
                    RaisePropertyChanged(nameof(EnableTitleEntry));
                }
            }
        }
        public string MaintenanceTitle
        {
            get
            {
                return _maintenanceTitle;
            }
            set
            {
                if (_maintenanceTitle != value)
                {
                    _maintenanceTitle = value;
                    RaisePropertyChanged(nameof(MaintenanceTitle));
                    ValidateMandatoryFields();
                }
            }
        }
        public string MaintenanceDescription
        {
            get
            {
                return _maintenanceDescription;
            }
            set
            {
                if (_maintenanceDescription != value)
                {
                    _maintenanceDescription = value;
                    RaisePropertyChanged(nameof(MaintenanceDescription));
                }
            }
        }
        public string MaintenanceDate
        {
            get
            {
                return _maintenanceDate;
            }
            set
            {
                if (_maintenanceDate != value)
                {
                    _maintenanceDate = value;
                    RaisePropertyChanged(nameof(MaintenanceDate));
                    ValidateMandatoryFields();
                }
            }
        }
        public string MaintenanceTime
        {
            get
            {
                return _maintenanceTime;
            }
            set
            {
                if (_maintenanceTime != value)
                {
                    _maintenanceTime = value;
                    RaisePropertyChanged(nameof(MaintenanceTime));
                    ValidateMandatoryFields();
                }
            }
        }
        public string ServiceBy
        {
            get
            {
                return _serviceBy;
            }
            set
            {
                if (_serviceBy != value)
                {
                    _serviceBy = value;
                    RaisePropertyChanged(nameof(ServiceBy));
                    ValidateMandatoryFields();
                }
            }
        }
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
        ICommand _saveMaintenanceCommand;
        /// <summary>
        /// Command that gets fired when the save button is clicked; the button is enabled through EnableSaveButton.
        /// </summary>
        public ICommand SaveMaintenanceCommand
        {
            get
            {
                return _saveMaintenanceCommand ??
                    (_saveMaintenanceCommand = new Command
                        (() => { ExecuteSaveMaintenanceCommand(); }));
            }
        }
        ICommand _cancelMaintenanceCommand;
        /// <summary>
        /// Command that gets fired when the cancel button is clicked.
        /// </summary>
        public ICommand CancelMaintenanceCommand
        {
            get
            {
                return _cancelMaintenanceCommand ??
                    (_cancelMaintenanceCommand = new Command
                        (() => { NavigateToPreviousPage(); }));
            }
        }
        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="navigationService"></param>
        public AddNewMaintenancePageViewModel(INavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;
            Title = GlobalUtils.Instance.TranslateKeyText("sensorSubModule.pageTitle.LogMaintenance", GlobalVariables.LanguageResourceIds.SENSORSUBMODULE);
            SetCurrentTimeAsMaintenanceTime();
            GetCurrentUserDetail();
            // async void, not awaited: the picker fills in when the suggestions arrive.
            GetSuggestedMaintenanceList();
        }
        /// <summary>
        /// The suggested titles of the sensor, translated, followed by the "other" entry.
        /// </summary>
        private async void GetSuggestedMaintenanceList()
        {
            List<SuggestedMaintenanceKeyValue> titles = new List<SuggestedMaintenanceKeyValue>();
            try
            {
                LoaderPageHandler.Instance.StartLoader(GlobalUtils.Instance.TranslateKeyText("Misc.Loader.LoadingText", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
                string iotId = StorageContainer.Instance.newliveValue.SensorEquipmentIotId;
                string[] suggestions = await APIController.Instance.GetSuggestedMaintenanceAsync(iotId);
                foreach (string key in suggestions ?? new string[0])
                {
                    titles.Add(new SuggestedMaintenanceKeyValue
                    {
                        MaintenanceKey = key,
                        MaintenanceValue = GlobalUtils.Instance.TranslateKeyText(key, GlobalVariables.LanguageResourceIds.SUGGESTEDMAINTENANCEMODULE)
                    });
                }
            }
            catch (Exception ex)
            {
                RaiseException(ex.Message);
            }
            finally
            {
                // Without suggestions the user can still type a title.
                titles.Add(new SuggestedMaintenanceKeyValue
                {
                    MaintenanceKey = OtherMaintenanceKey,
                    MaintenanceValue = GlobalUtils.Instance.TranslateKeyText("sensorSubModule.AddNewMaintenance.Other", GlobalVariables.LanguageResourceIds.SENSORSUBMODULE)
                });
                MaintenanceTitleList = titles;
                LoaderPageHandler.Instance.StopLoader();
            }
        }
        /// <summary>
        /// The user id is the "sub" entry without its first six characters, as for reminders.
        /// </summary>
        private async void GetCurrentUserDetail()
        {
            try
            {
                var userIdIfExists = await SecureStorage.GetAsync("sub");
                if (userIdIfExists != null && userIdIfExists.Length > 6)
                {
                    UserID = userIdIfExists.Substring(6);
                }
            }
            catch (Exception ex)
            {
                RaiseException(ex.Message);
            }
        }
        /// <summary>
        /// The form starts with the current local date and time, in the formats the pickers write.
        /// </summary>
        private void SetCurrentTimeAsMaintenanceTime()
        {
            DateTime dateTimeInLocal = DateTime.Now;
            MaintenanceDate = dateTimeInLocal.ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture);
            MaintenanceTime = dateTimeInLocal.ToString("hh:mm tt", CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Save is enabled when a title is picked (and typed, for "other"), the date and time are
        /// set and "serviced by" is filled. The description is optional.
        /// </summary>
        private void ValidateMandatoryFields()
        {
            bool titleGiven = MaintenanceTitleSelected != null &&
                (MaintenanceTitleSelected.MaintenanceKey != OtherMaintenanceKey || VerifyStringRegexMatch(MaintenanceTitle, "^(?!\\s*$).+"));
            EnableSaveButton = titleGiven &&
                VerifyStringRegexMatch(ServiceBy, "^(?!\\s*$).+") &&
                !String.IsNullOrWhiteSpace(MaintenanceDate) &&
                !String.IsNullOrWhiteSpace(MaintenanceTime);
        }
        /// <summary>
        /// Checks the the regex and return result
        /// </summary>
        /// <param name="strIn"></param>
        /// <param name="REGEX"></param>
        /// <returns></returns>
        private bool VerifyStringRegexMatch(string strIn, string REGEX)
        {
            if (String.IsNullOrWhiteSpace(strIn))
                return false;
            try
            {
                return Regex.IsMatch(strIn, REGEX, RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
            }
            catch (RegexMatchTimeoutException) // Timeout occurred
            {
                return false;
            }
        }
        /// <summary>
        /// Method to navigate to the previous page
        /// </summary>
        private async void NavigateToPreviousPage()
        {
            await _navigationService.GoBackAsync();
        }
        /// <summary>
        /// Method to handle save button operation: stores the entry and goes back. On failure the
        /// page stays, with what the user entered.
        /// </summary>
        private async void ExecuteSaveMaintenanceCommand()
        {
            try
            {
                // Turns the button off first so a second tap cannot send the entry twice.
                EnableSaveButton = false;
                // The date and time are local; for example 02:30 PM on a device at UTC+2 is sent as 12:30 UTC.
                DateTime maintenanceDateTime = DateTime.ParseExact($"{MaintenanceDate} {MaintenanceTime}",
                    new[] { "dd-MMM-yyyy hh:mm tt", "dd-MMM-yyyy h:mm tt" }, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal);
                Model.Maintenance maintenance = new Model.Maintenance
                {
                    Title = EnableTitleEntry ? MaintenanceTitle : MaintenanceTitleSelected.MaintenanceValue,
                    Description = MaintenanceDescription,
                    EquipmentIotId = StorageContainer.Instance.newliveValue.SensorEquipmentIotId,
                    LogTimestamp = new DateTimeOffset(maintenanceDateTime).ToUniversalTime(),
                    ServiceBy = ServiceBy,
                    UserId = UserID
                };
                LoaderPageHandler.Instance.StartLoader(GlobalUtils.Instance.TranslateKeyText("sensorSubModule.AddNewMaintenance.SavingMaintenance", GlobalVariables.LanguageResourceIds.SENSORSUBMODULE));
                var isSuccessful = await APIController.Instance.CreateNewMaintenanceAsync(maintenance);
                LoaderPageHandler.Instance.StopLoader();
                if (isSuccessful)
                {
                    NavigateToPreviousPage();
                }
                else
                {
                    await DisplayAlert(GlobalUtils.Instance.TranslateKeyText("Misc.Error", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), GlobalUtils.Instance.TranslateKeyText("Misc.SomethingWentWrong", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), GlobalUtils.Instance.TranslateKeyText("Misc.Ok", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
                    ValidateMandatoryFields();
                }
            }
            catch (Exception ex)
            {
                RaiseException(ex.Message);
                ValidateMandatoryFields();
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
            FacilityName = StorageContainer.Instance.selectedPlantName;
            string sensorName = StorageContainer.Instance.selectedSensorName;
            if (!String.IsNullOrEmpty(sensorName))
            {
                SensorName = sensorName;
            }
            else
            {
                SensorName = StorageContainer.Instance.selectedSensorSerialNumber;
            }
        }
        /// <summary>
        /// View model on navigated to method
        /// </summary>
        /// <param name="parameters"></param>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            BindNavigationBarItems();
        }
        /// <summary>
        /// View model on navigated from method
        /// </summary>
        /// <param name="parameters"></param>
        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            LoaderPageHandler.Instance.StopLoader();
        }
    }
}
