/*
 * Backs a form for entering a lab value for the currently selected sensor and posting it to the
 * backend. Date and time are held as text, prefilled at construction with the current local date
 * and time, and are combined and converted to UTC only when saving. Whenever LabValueTitle,
 * LabValue or ActualValue changes, validation runs again and sets EnableSaveButton from whether
 * LabValue and ActualValue hold non-blank text. Units and navigation bar text are read from the
 * shared StorageContainer each time the page is navigated to. Saving reads the user's subject from
 * secure storage, builds an EachLabValue, sends it, and then navigates back.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Input;
using BralaRa.Common.Core;
using BralaRa.Common.SharedResources;
using BralaRa.Common.Utilities;
using BralaRa.Model;
using BralaRa.Services;
using IdentityModel;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.ViewModels.SensorDetails.LabValue
{
    /// <summary>
    /// ViewModel for lab value input form
    /// </summary>
    public class AddNewLabValuePageViewModel : VMBase
    {
        #region Fields

        /// <summary>
        /// Prism navigation service passed to the constructor, used to return to the previous page
        /// after saving or cancelling.
        /// </summary>
        private INavigationService _navigationService;

        private string _labValueTitle;
        private string _labValue;
        private string _actualValue;
        private string _labValueDescription;
        /// <summary>
        /// _labValueDate and _labValueTime hold text that must match the exact formats dd-MMM-yyyy
        /// and hh:mm tt that SetLabValueTimeStamp parses. Any other text makes the save fall back
        /// to the current time.
        /// </summary>
        private string _labValueDate;
        private string _labValueTime;
        /// <summary>
        /// Backs EnableSaveButton, which ValidateMandatoryFields sets after every change to the
        /// title, lab value or actual value.
        /// </summary>
        private bool _enableSaveButton;
        private string _actualValueUnit;
        private string _labValueUnit;
        private string _sensorName;
        private string _facilityName;
        private string _pageTitle;

        #endregion

        #region Commands

        private ICommand _saveLabValueCommand;
        private ICommand _cancelStoreLabValueCommand;

        #endregion

        #region Properties

        /// <summary>
        /// Lab value title value; It is the title of the measurement
        /// </summary>
        public string LabValueTitle
        {
            get => _labValueTitle;
            set
            {
                // Validation also runs when the title changes, even though the check reads only
                // LabValue and ActualValue.
                if (_labValueTitle != value)
                {
                    _labValueTitle = value;
                    RaisePropertyChanged(nameof(LabValueTitle));
                    ValidateMandatoryFields();
                }
            }
        }

        /// <summary>
        /// Lab value value; It is the measurement value of the Sensor value in measurement unit
        /// </summary>
        public string LabValue
        {
            get => _labValue;
            set
            {
                if (_labValue != value)
                {
                    _labValue = value;
                    RaisePropertyChanged(nameof(LabValue));
                    ValidateMandatoryFields();
                }
            }
        }

        /// <summary>
        /// Actual value value; It is the measurement value of the Sensor value in original sensor measurement unit
        /// </summary>
        public string ActualValue
        {
            get => _actualValue;
            set
            {
                if (_actualValue != value)
                {
                    _actualValue = value;
                    RaisePropertyChanged(nameof(ActualValue));
                    ValidateMandatoryFields();
                }
            }
        }

        /// <summary>
        /// Description value of the Lab value
        /// </summary>
        public string LabValueDescription
        {
            get => _labValueDescription;
            set
            {
                if (_labValueDescription != value)
                {
                    _labValueDescription = value;
                    RaisePropertyChanged(nameof(LabValueDescription));
                }
            }
        }

        /// <summary>
        /// Time stamp for the Lab Value; default sets to current time
        /// </summary>
        public DateTime LabValueTimeStampDateOffset { get; private set; }

        /// <summary>
        /// Date of the lab value; default is set to current date
        /// </summary>
        public string LabValueDate
        {
            get => _labValueDate;
            set
            {
                if (_labValueDate != value)
                {
                    _labValueDate = value;
                    RaisePropertyChanged(nameof(LabValueDate));
                }
            }
        }

        /// <summary>
        /// Time of the lab value; default is set to current time
        /// </summary>
        public string LabValueTime
        {
            get => _labValueTime;
            set
            {
                if (_labValueTime != value)
                {
                    _labValueTime = value;
                    RaisePropertyChanged(nameof(LabValueTime));
                }
            }
        }

        /// <summary>
        /// Property to enable and disable submit button based on form validation of Lab Value and Actual value field
        /// </summary>
        public bool EnableSaveButton
        {
            get => _enableSaveButton;
            set
            {
                // This setter has no equality check, so every assignment raises PropertyChanged,
                // even when the enabled state stays the same.
                _enableSaveButton = value;
                RaisePropertyChanged(nameof(EnableSaveButton));
            }
        }

        /// <summary>
        /// Actual measurement unit of the lab value.
        /// </summary>
        public string ActualValueUnit
        {
            get => _actualValueUnit;
            set
            {
                if (_actualValueUnit != value)
                {
                    _actualValueUnit = value;
                    RaisePropertyChanged(nameof(ActualValueUnit));
                }
            }
        }

        /// <summary>
        /// Measurement unit of the lab value.
        /// </summary>
        public string LabValueUnit
        {
            get => _labValueUnit;
            set
            {
                if (_labValueUnit != value)
                {
                    _labValueUnit = value;
                    RaisePropertyChanged(nameof(LabValueUnit));
                }
            }
        }

        #endregion

        #region NavigationBar Properties

        public string SensorName
        {
            get { return _sensorName; }
            set
            {
                if (_sensorName != value)
                {
                    _sensorName = value;
                    RaisePropertyChanged("SensorName");
                }
            }
        }
        public string FacilityName
        {
            get { return _facilityName; }
            set
            {
                if (_facilityName != value)
                {
                    _facilityName = value;
                    RaisePropertyChanged("FacilityName");
                }
            }
        }

        public string PageTitle
        {
            get { return _pageTitle; }
            set
            {
                if (_pageTitle != value)
                {
                    _pageTitle = value;
                    RaisePropertyChanged("PageTitle");
                }
            }
        }

        #endregion

        #region Command Properties

        /// <summary>
        /// Save Lab Value
        /// </summary>
        public ICommand SaveLabValueCommand
        {
            get
            {
                // The command is created on first read and cached. Its CanExecute returns whatever
                // EnableSaveButton holds at the moment it is queried.
                return _saveLabValueCommand
                       ?? (_saveLabValueCommand = new Command(() => { ExecuteSaveLabValueCommand(); },
                           () => EnableSaveButton));
            }
        }

        /// <summary>
        /// Cancel store Lab Value
        /// </summary>
        public ICommand CancelStoreLabValueCommand
        {
            get
            {
                return _cancelStoreLabValueCommand
                       ?? (_cancelStoreLabValueCommand =
                           new Command(() => { ExecuteCancelStoreLabValueCommand(); }));
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Lab value form view model constructor
        /// </summary>
        public AddNewLabValuePageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            // Runs once per view model instance, so the prefilled date and time show when the view
            // model was created, not when Save is pressed.
            SetCurrentTimeAsLabValueLogTime();
        }

        private void SetCurrentTimeAsLabValueLogTime()
        {
            // Both fields are null on a new instance, so the defaults are filled in. If either
            // field already had a value, neither would be overwritten.
            if (LabValueDate == null && LabValueTime == null)
            {
                // Today and Now already have Local kind, so ToLocalTime leaves them unchanged.
                // These formats must match the ones SetLabValueTimeStamp parses, and like that
                // parse they use the invariant culture's month names and AM/PM designators.
                DateTime dateTime = System.DateTime.Today;
                dateTime = dateTime.ToLocalTime();
                LabValueDate = dateTime.ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture);
                dateTime = System.DateTime.Now;
                dateTime = dateTime.ToLocalTime();
                LabValueTime = dateTime.ToString("hh:mm tt", CultureInfo.InvariantCulture);
            }
        }

        private DateTime SetLabValueTimeStamp()
        {
            DateTime labValueTimeStampDateOffset;
            try
            {
                // The first parse checks the date text against dd-MMM-yyyy using invariant month
                // abbreviations. Null or mismatching text throws, and control goes to the catch.
                var parsedDate = DateTime.ParseExact(LabValueDate, "dd-MMM-yyyy",
                    CultureInfo.InvariantCulture);
                // The date is re-emitted as dd/MM/yyyy with the time appended. Formatted with the
                // invariant culture, "/" stays "/" whatever the device's date separator, so the
                // exact parse succeeds.
                var labValueDateTime = DateTime.ParseExact(parsedDate.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture).Replace("-", "/")
                                                           + " " + LabValueTime,
                    "dd/MM/yyyy hh:mm tt",
                    CultureInfo.InvariantCulture);
                // ParseExact gives an Unspecified kind here, which ToUniversalTime treats as local
                // time. For example, 02:30 PM on a device at UTC+2 becomes 12:30 PM UTC.
                parsedDate = labValueDateTime.ToUniversalTime();
                labValueTimeStampDateOffset = parsedDate;
            }
            catch (Exception)
            {
                // If any parse fails, the timestamp falls back to the current local time and the
                // save still goes ahead.
                labValueTimeStampDateOffset = DateTime.Now;
            }

            return labValueTimeStampDateOffset;
        }

        private void ValidateMandatoryFields()
        {
            // Both values must match. The pattern rejects empty or whitespace-only text, and
            // because '.' excludes newlines it also needs the first character to be something
            // other than a newline.
            if (VerifyStringRegexMatch(LabValue, @"^(?!\s*$).+") && VerifyStringRegexMatch(ActualValue, @"^(?!\s*$).+"))
            {
                EnableSaveButton = true;
                return;
            }

            EnableSaveButton = false;
        }

        private bool VerifyStringRegexMatch(string strIn, string REGEX)
        {
            // Confirm the string first.
            if (String.IsNullOrWhiteSpace(strIn)) return false;
            // Null or whitespace input never reaches the regex. The 250 ms timeout limits how long
            // matching can run, and a timeout counts as no match.
            try
            {
                // Return true if the string matches the regex pattern
                if (Regex.IsMatch(strIn, REGEX, RegexOptions.IgnoreCase,
                    TimeSpan.FromMilliseconds(250)))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (RegexMatchTimeoutException)
            {
                return false;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Bind values on to the navigation bar
        /// </summary>
        private void BindNavigationBarItems()
        {
            // Both units start as the sensor's main unit from the shared live value. This runs on
            // every OnNavigatedTo, so any unit set earlier is overwritten when the page is shown
            // again.
            ActualValueUnit = StorageContainer.Instance.newliveValue.MainValueUoM;
            LabValueUnit = StorageContainer.Instance.newliveValue.MainValueUoM;
            PageTitle = GlobalUtils.Instance.TranslateKeyText(
                "sensorModule.pageTitle.AddNewLabValue",
                GlobalVariables.LanguageResourceIds.SENSORMODULE);
            FacilityName = StorageContainer.Instance.selectedPlantName;
            var sensorName = StorageContainer.Instance.selectedSensorName;
            // When the sensor name is null or empty, the selected sensor's serial number is shown
            // instead.
            if (!string.IsNullOrEmpty(sensorName))
            {
                SensorName = sensorName;
            }
            else
            {
                SensorName = StorageContainer.Instance.selectedSensorSerialNumber;
            }
        }

        /// <summary>
        /// Cancel store lab value
        /// </summary>
        private void ExecuteCancelStoreLabValueCommand()
        {
            NavigateBackToPreviousPage();
        }

        /// <summary>
        /// Store new lab value
        /// </summary>
        private async void ExecuteSaveLabValueCommand()
        {
            try
            {
                // The finally block stops this loader on every exit path, including the early
                // return after a successful save.
                LoaderPageHandler.Instance.StartLoader(GlobalUtils.Instance.TranslateKeyText("Misc.Loader.LoadingText", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), null, "");
                // The stored subject claim has its first six characters removed; a null value
                // stays null. A value shorter than six characters throws
                // ArgumentOutOfRangeException, which the catch below reports.
                var userSubject = await SecureStorage.GetAsync("sub");
                userSubject = userSubject?.Substring(6);
                LabValueTimeStampDateOffset = SetLabValueTimeStamp();
                var labValueDetails = new EachLabValue
                {
                    LabValue = Convert.ToDouble(LabValue),
                    ActualValue = Convert.ToDouble(ActualValue),
                    Description = LabValueDescription,
                    ActualValueUnit = ActualValueUnit,
                    LabValueUnit = LabValueUnit,
                    StartDateTime = LabValueTimeStampDateOffset,
                    EquipmentIotId = StorageContainer.Instance.newliveValue.SensorEquipmentIotId
                };

                // Without a subject, the backend is not called and the page simply navigates back.
                if (!string.IsNullOrEmpty(userSubject))
                {
                    // On success the method returns right after GoBackAsync, so the second
                    // navigation below does not run.
                    if (await APIController.Instance.CreateLabValueAsync(labValueDetails, userSubject))
                    {
                        await _navigationService.GoBackAsync();
                        return;
                    }
                    else
                    {
                        // The loader is stopped before the error alert is awaited. After the alert
                        // is dismissed, execution falls through and the page still navigates back.
                        LoaderPageHandler.Instance.StopLoader();
                        await DisplayAlert(
                             GlobalUtils.Instance.TranslateKeyText("Misc.Error",
                                 GlobalVariables.LanguageResourceIds.DASHBOARDMODULE),
                             GlobalUtils.Instance.TranslateKeyText("Misc.SomethingWentWrong",
                                 GlobalVariables.LanguageResourceIds.DASHBOARDMODULE),
                             GlobalUtils.Instance.TranslateKeyText("Misc.Ok",
                                 GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
                    }
                }
                NavigateBackToPreviousPage();
            }
            catch (Exception exp)
            {
                RaiseException(exp.Message);
            }
            finally
            {
                LoaderPageHandler.Instance.StopLoader();
            }
        }

        /// <summary>
        /// This is async void, so callers carry on before navigation completes and cannot observe
        /// its exceptions.
        /// </summary>
        private async void NavigateBackToPreviousPage()
        {
            await _navigationService.GoBackAsync();
        }

        #endregion

        #region Page LifeCycle Events

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Navigation bar text and both units are re-read from StorageContainer every time the
            // page is arrived at.
            BindNavigationBarItems();
        }
        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
            
        }
        #endregion

    }
}
