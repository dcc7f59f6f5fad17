/*
 * Creates or edits one threshold alarm of the selected sensor. The constructor preselects the main
 * value and a lower limit. OnNavigatedTo then prefills the form once from a "thresholdAlarm"
 * parameter and sets the header, whose title depends on whether an alarm is being edited. The
 * radio choices are kept in _isMainValue and _isLowerLimit and shown through pairs of icons. Each
 * change to the limit value or hysteresis text reruns the check that enables Save. Saving builds a
 * ThresholdAlarm from this state and calls create or update on APIController; after an update, the
 * alarm goes back through StorageContainer.tempValue with "IsEdited".
 */
using BralaRa.Common.Core;
using BralaRa.Common.SharedResources;
using BralaRa.Common.Utilities;
using BralaRa.Model;
using BralaRa.Services;
using Prism.Navigation;
using System;
using System.Globalization;
using System.Windows.Input;
using Xamarin.Forms;

namespace BralaRa.ViewModels.SensorDetails.ThresholdAlarms
{
    /// <summary>
    /// The form of a threshold alarm on the selected sensor: main or sub value, lower or upper limit,
    /// the limit value, hysteresis and designation. Opened with the parameter "thresholdAlarm" it
    /// edits that alarm, otherwise it creates one. Save is enabled once the limit value is a number
    /// and the hysteresis is empty or a number.
    /// </summary>
    public class AddNewThresholdAlarmPageViewModel : VMBase
    {
        #region --Private variables--

        /// <summary>
        /// Plain file names; assigning them to the ImageSource properties relies on Xamarin.Forms'
        /// implicit conversion from string to a file image source.
        /// </summary>
        public static string iconRadioButtonSelectedBlue { get { return "icon_selected_circle_blue.png"; } }
        public static string iconRadioButtonUnSelectedGrey { get { return "icon_empty_circle_grey.png"; } }

        INavigationService _navigationService;
        /// <summary>
        /// Set only by PrefillAlarm. Null means the form creates a new alarm, and this field also
        /// decides the page title and which API call Save makes.
        /// </summary>
        private ThresholdAlarm _editedAlarm;
        private bool _isMainValue;
        private bool _isLowerLimit;
        /// <summary>
        /// The name sent as MeasuredVariable; set by SelectMeasuredValue or taken from the edited
        /// alarm.
        /// </summary>
        private string _measuredVariable;
        string _sensorName;
        string _facilityName;
        string _pageTitle;
        ImageSource _mainValueImageSource;
        ImageSource _subValueImageSource;
        ImageSource _limitedValueLowerImageSource;
        ImageSource _limitedValueHigherImageSource;
        string _limitedValueOptionSelectedText;
        string _limitedValueEnteredText;
        string _hysterisisEnteredText;
        string _alarmDescription;
        string _uom;
        bool _enableAlarmSaveButton;
        private ICommand _measuredMainValueCommand;
        private ICommand _measuredSubValueCommand;
        private ICommand _lowerLimitedValueCommand;
        private ICommand _higherLimitedValueCommand;
        private ICommand _saveThresholdAlarmCommand;
        private ICommand _cancelCommand;
        #endregion--Private variables--

        #region--Public properties--

        public string SensorName
        {
            get { return _sensorName; }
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
            get { return _facilityName; }
            set
            {
                if (_facilityName != value)
                {
                    _facilityName = value;
                    RaisePropertyChanged(nameof(FacilityName));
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
                    RaisePropertyChanged(nameof(PageTitle));
                }
            }
        }

        public ImageSource MainValueImageSource
        {
            get { return _mainValueImageSource; }
            set
            {
                _mainValueImageSource = value;
                RaisePropertyChanged(nameof(MainValueImageSource));
            }
        }

        public ImageSource SubValueImageSource
        {
            get { return _subValueImageSource; }
            set
            {
                _subValueImageSource = value;
                RaisePropertyChanged(nameof(SubValueImageSource));
            }
        }

        public ImageSource LimitedValueLowerImageSource
        {
            get { return _limitedValueLowerImageSource; }
            set
            {
                _limitedValueLowerImageSource = value;
                RaisePropertyChanged(nameof(LimitedValueLowerImageSource));
            }
        }

        public ImageSource LimitedValueHigherImageSource
        {
            get { return _limitedValueHigherImageSource; }
            set
            {
                _limitedValueHigherImageSource = value;
                RaisePropertyChanged(nameof(LimitedValueHigherImageSource));
            }
        }

        /// <summary>
        /// Title of the limit value entry: "Lower limit value" or "Upper limit value".
        /// </summary>
        public string LimitedValueOptionSelectedText
        {
            get { return _limitedValueOptionSelectedText; }
            set
            {
                _limitedValueOptionSelectedText = value;
                RaisePropertyChanged(nameof(LimitedValueOptionSelectedText));
            }
        }

        public string LimitedValueEnteredText
        {
            get { return _limitedValueEnteredText; }
            set
            {
                if (_limitedValueEnteredText != value)
                {
                    _limitedValueEnteredText = value;
                    RaisePropertyChanged(nameof(LimitedValueEnteredText));
                    // Every edit of the text re-checks the form, so Save turns on or off as the
                    // user types.
                    ValidateMandatoryFields();
                }
            }
        }

        public string HysterisisEnteredText
        {
            get { return _hysterisisEnteredText; }
            set
            {
                if (_hysterisisEnteredText != value)
                {
                    _hysterisisEnteredText = value;
                    RaisePropertyChanged(nameof(HysterisisEnteredText));
                    // The hysteresis is checked together with the limit value, so clearing it can
                    // enable Save again.
                    ValidateMandatoryFields();
                }
            }
        }

        public string AlarmDescription
        {
            get { return _alarmDescription; }
            set
            {
                if (_alarmDescription != value)
                {
                    _alarmDescription = value;
                    RaisePropertyChanged(nameof(AlarmDescription));
                }
            }
        }

        /// <summary>
        /// Unit of the chosen value, shown after the limit value and the hysteresis.
        /// </summary>
        public string UOM
        {
            get { return _uom; }
            set
            {
                _uom = value;
                RaisePropertyChanged(nameof(UOM));
            }
        }

        public bool EnableAlarmSaveButton
        {
            get { return _enableAlarmSaveButton; }
            set
            {
                _enableAlarmSaveButton = value;
                RaisePropertyChanged(nameof(EnableAlarmSaveButton));
            }
        }

        /// <summary>
        /// Each radio pair routes through one method with a flag, so the icons and the stored
        /// choice always change together.
        /// </summary>
        public ICommand MeasuredMainValueCommand => _measuredMainValueCommand ?? (_measuredMainValueCommand = new Command(() => SelectMeasuredValue(true)));

        public ICommand MeasuredSubValueCommand => _measuredSubValueCommand ?? (_measuredSubValueCommand = new Command(() => SelectMeasuredValue(false)));

        public ICommand LowerLimitedValueCommand => _lowerLimitedValueCommand ?? (_lowerLimitedValueCommand = new Command(() => SelectLimit(true)));

        public ICommand HigherLimitedValueCommand => _higherLimitedValueCommand ?? (_higherLimitedValueCommand = new Command(() => SelectLimit(false)));

        public ICommand SaveThresholdAlarmCommand => _saveThresholdAlarmCommand ?? (_saveThresholdAlarmCommand = new Command(() =>
        {
            ExecuteSaveThresholdAlarmCommand();
        }));

        public ICommand CancelCommand => _cancelCommand ?? (_cancelCommand = new Command(async () =>
        {
            await _navigationService.GoBackAsync();
        }));
        #endregion--Public properties--

        #region--Constructor --

        public AddNewThresholdAlarmPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;
            // A new alarm starts on the main value with a lower limit.
            SelectMeasuredValue(true);
            // The header is not set here; OnNavigatedTo sets it after any prefill so the title can
            // show the edit text.
            SelectLimit(true);
        }
        #endregion--Constructor --

        #region--Private methods--

        private void SelectMeasuredValue(bool isMainValue)
        {
            _isMainValue = isMainValue;
            MainValueImageSource = isMainValue ? iconRadioButtonSelectedBlue : iconRadioButtonUnSelectedGrey;
            SubValueImageSource = isMainValue ? iconRadioButtonUnSelectedGrey : iconRadioButtonSelectedBlue;
            // The unit and the variable name follow the live value of the sensor; the sub value has
            // no name of its own there.
            var liveValue = StorageContainer.Instance.newliveValue;
            // When newliveValue is null, the unit becomes null and the translated Main or Sub
            // label is used as the variable name.
            UOM = isMainValue ? liveValue?.MainValueUoM : liveValue?.SubValueUoM;
            _measuredVariable = isMainValue && !string.IsNullOrEmpty(liveValue?.ParameterName)
                ? liveValue.ParameterName
                : GlobalUtils.Instance.TranslateKeyText(isMainValue ? "sensorSubModule.AddNewAlarm.Main" : "sensorSubModule.AddNewAlarm.Sub", GlobalVariables.LanguageResourceIds.SENSORSUBMODULE);
        }

        private void SelectLimit(bool isLowerLimit)
        {
            _isLowerLimit = isLowerLimit;
            LimitedValueLowerImageSource = isLowerLimit ? iconRadioButtonSelectedBlue : iconRadioButtonUnSelectedGrey;
            LimitedValueHigherImageSource = isLowerLimit ? iconRadioButtonUnSelectedGrey : iconRadioButtonSelectedBlue;
            // Only the entry title changes; the entered limit value is kept when the user switches
            // between lower and upper.
            LimitedValueOptionSelectedText = GlobalUtils.Instance.TranslateKeyText(isLowerLimit ? "sensorSubModule.AddNewAlarm.LowerLimitValue" : "sensorSubModule.AddNewAlarm.UpperLimitValue", GlobalVariables.LanguageResourceIds.SENSORSUBMODULE);
        }

        /// <summary>
        /// Leading and trailing spaces are trimmed. For example, " 12.5 " parses to 12.5 and "1e3"
        /// to 1000. "1,5" fails, because the invariant culture uses a dot and NumberStyles.Float
        /// allows no thousands separator. Null text fails too.
        /// </summary>
        private static bool TryParseNumber(string text, out double number) =>
            double.TryParse(text?.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out number);

        private void ValidateMandatoryFields()
        {
            // The limit value must parse, but the hysteresis may be blank. For example, limit "20"
            // with hysteresis "" enables Save, while limit "20" with hysteresis "abc" disables it.
            EnableAlarmSaveButton = TryParseNumber(LimitedValueEnteredText, out _)
                && (string.IsNullOrWhiteSpace(HysterisisEnteredText) || TryParseNumber(HysterisisEnteredText, out _));
        }

        private async void ExecuteSaveThresholdAlarmCommand()
        {
            try
            {
                // Turned off first so a second tap cannot start another save while this one runs.
                // The failure paths below turn it back on through ValidateMandatoryFields.
                EnableAlarmSaveButton = false;
                LoaderPageHandler.Instance.StartLoader(GlobalUtils.Instance.TranslateKeyText("Misc.Loader.LoadingText", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
                // The results are not checked, because Save was enabled only after these texts
                // passed validation. A blank hysteresis fails to parse and leaves hysteresis at 0.
                TryParseNumber(LimitedValueEnteredText, out double limitedValue);
                TryParseNumber(HysterisisEnteredText, out double hysteresis);
                // For a new alarm the id is 0 and the equipment comes from the live value; an edit
                // keeps the alarm's own id and equipment.
                var alarm = new ThresholdAlarm
                {
                    ThresholdAlarmId = _editedAlarm?.ThresholdAlarmId ?? 0,
                    EquipmentIotId = _editedAlarm?.EquipmentIotId ?? StorageContainer.Instance.newliveValue.SensorEquipmentIotId,
                    ValueType = _isMainValue ? "MAIN" : "SUB",
                    MeasuredVariable = _measuredVariable,
                    IsLowerLimit = _isLowerLimit,
                    Value = limitedValue,
                    Hysteresis = hysteresis,
                    Designation = AlarmDescription,
                    UOM = UOM
                };

                if (_editedAlarm == null)
                {
                    // After a successful create the page goes back without parameters.
                    if (await APIController.Instance.CreateThresholdAlarmAsync(alarm))
                    {
                        await _navigationService.GoBackAsync();
                        return;
                    }
                }
                else if (await APIController.Instance.UpdateThresholdAlarmAsync(alarm))
                {
                    // The detail page shows the alarm it finds in tempValue when it is shown again.
                    StorageContainer.Instance.tempValue = alarm;
                    INavigationParameters param = new NavigationParameters();
                    param.Add("IsEdited", true);
                    await _navigationService.GoBackAsync(param);
                    return;
                }

                // On failure the form stays open with what was entered.
                LoaderPageHandler.Instance.StopLoader();
                // Reached when either create or update reports failure; the form keeps what was
                // entered and Save is re-enabled if the fields are still valid.
                await DisplayAlert(GlobalUtils.Instance.TranslateKeyText("Misc.Error", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), GlobalUtils.Instance.TranslateKeyText("Misc.SomethingWentWrong", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), GlobalUtils.Instance.TranslateKeyText("Misc.Ok", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
                ValidateMandatoryFields();
            }
            catch (Exception ex)
            {
                RaiseException(ex.Message);
                // Re-enables Save after an exception, the same as after a reported failure.
                ValidateMandatoryFields();
            }
            finally
            {
                LoaderPageHandler.Instance.StopLoader();
            }
        }

        /// <summary>
        /// Fills the form with the alarm to edit; its own unit and variable name are kept unless the
        /// user picks the other value.
        /// </summary>
        private void PrefillAlarm(ThresholdAlarm alarm)
        {
            _editedAlarm = alarm;
            // Any ValueType other than "SUB", in any letter case, counts as the main value.
            SelectMeasuredValue(!string.Equals(alarm.ValueType, "SUB", StringComparison.OrdinalIgnoreCase));
            SelectLimit(alarm.IsLowerLimit);
            // Must come after SelectMeasuredValue, which sets the unit and name from the live
            // value; these two lines replace them with the alarm's own.
            UOM = alarm.UOM;
            _measuredVariable = alarm.MeasuredVariable;
            // Setting these texts runs the validation, so an alarm with valid numbers opens with
            // Save enabled. For example, Value 20.5 becomes "20.5" with a dot.
            LimitedValueEnteredText = alarm.Value.ToString(CultureInfo.InvariantCulture);
            HysterisisEnteredText = alarm.Hysteresis.ToString(CultureInfo.InvariantCulture);
            AlarmDescription = alarm.Designation;
        }

        private void BindNavigationBarItems()
        {
            PageTitle = GlobalUtils.Instance.TranslateKeyText(_editedAlarm == null ? "sensorSubModule.pageTitle.AddNewAlarm" : "sensorSubModule.pageTitle.EditAlarm", GlobalVariables.LanguageResourceIds.SENSORSUBMODULE);
            FacilityName = StorageContainer.Instance.selectedPlantName;
            string sensorName = StorageContainer.Instance.selectedSensorName;
            SensorName = !string.IsNullOrEmpty(sensorName) ? sensorName : StorageContainer.Instance.selectedSensorSerialNumber;
        }
        #endregion--Private methods--

        #region--Overrides--

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // The _editedAlarm check prefills only once, so coming back to this page does not
            // overwrite what the user typed.
            if (_editedAlarm == null && parameters != null && parameters.ContainsKey("thresholdAlarm") && parameters["thresholdAlarm"] is ThresholdAlarm alarm)
            {
                PrefillAlarm(alarm);
            }
            // Runs after the prefill so the title can pick the edit text.
            BindNavigationBarItems();
        }
        #endregion--Overrides--
    }
}
