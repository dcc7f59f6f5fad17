/*
 * Shows one threshold alarm that OnNavigatedTo reads from StorageContainer.tempValue on every
 * arrival. The navigation bar is filled from the stored plant and sensor names, then
 * BindThresholdAlarm copies the alarm's fields into bindable text properties and keeps the alarm
 * itself in _thresholdAlarm. Both commands work from that kept alarm. Edit passes it to the form
 * as a navigation parameter. Delete sends its id to APIController after the user confirms, then
 * goes back if the API call succeeds. The limit value and hysteresis are formatted with the
 * invariant culture, so their text does not change with the device language.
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

namespace BralaRa.ViewModels.SensorDetails.ThresholdAlarms
{
    /// <summary>
    /// One threshold alarm, taken from tempValue (set by the list, and by AddNewThresholdAlarmPage
    /// after an edit); the pencil opens it for editing, Delete removes it after a confirmation.
    /// </summary>
    public class ThresholdAlarmsDetailPageViewModel : VMBase
    {
        #region --Private variables--

        INavigationService _navigationService;
        IPageDialogService _pageDialogService;
        /// <summary>
        /// The alarm last bound by BindThresholdAlarm; it stays null until a ThresholdAlarm is
        /// found in tempValue, and it is the source of both the edit parameter and the delete id.
        /// </summary>
        private ThresholdAlarm _thresholdAlarm;
        string _sensorName;
        string _facilityName;
        string _pageTitle;
        string _designation;
        string _measuredVariable;
        bool _isLowerLimit;
        string _selectedLimitedValue;
        string _uom;
        string _hysteress;
        private ICommand _editThresholdAlarmsCommand;
        private ICommand _deleteThresholdAlarmCommand;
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

        /// <summary>
        /// Unlike the three navigation-bar properties above, this setter and the ones below raise
        /// PropertyChanged even when the value has not changed.
        /// </summary>
        public string Designation
        {
            get { return _designation; }
            set
            {
                _designation = value;
                RaisePropertyChanged(nameof(Designation));
            }
        }

        public string MeasuredVariable
        {
            get { return _measuredVariable; }
            set
            {
                _measuredVariable = value;
                RaisePropertyChanged(nameof(MeasuredVariable));
            }
        }

        /// <summary>
        /// Shows the lower-limit row when true, the upper-limit row when false.
        /// </summary>
        public bool IsLowerLimit
        {
            get { return _isLowerLimit; }
            set
            {
                _isLowerLimit = value;
                RaisePropertyChanged(nameof(IsLowerLimit));
            }
        }

        public string SelectedLimitedValue
        {
            get { return _selectedLimitedValue; }
            set
            {
                _selectedLimitedValue = value;
                RaisePropertyChanged(nameof(SelectedLimitedValue));
            }
        }

        public string UOM
        {
            get { return _uom; }
            set
            {
                _uom = value;
                RaisePropertyChanged(nameof(UOM));
            }
        }

        public string Hysteress
        {
            get { return _hysteress; }
            set
            {
                _hysteress = value;
                RaisePropertyChanged(nameof(Hysteress));
            }
        }

        /// <summary>
        /// Opens AddNewThresholdAlarmPage with this alarm ("thresholdAlarm") to edit it.
        /// </summary>
        public ICommand EditThresholdAlarmsCommand => _editThresholdAlarmsCommand ?? (_editThresholdAlarmsCommand = new Command(async () =>
        {
            INavigationParameters param = new NavigationParameters();
            // The alarm goes under the key "thresholdAlarm"; it is null here if no ThresholdAlarm
            // was found in tempValue on arrival.
            param.Add("thresholdAlarm", _thresholdAlarm);
            await _navigationService.NavigateAsync("AddNewThresholdAlarmPage", param);
        }));

        /// <summary>
        /// The command itself runs synchronously; the confirmation and API call happen in the async
        /// void method, so the command returns before they finish and their exceptions are caught
        /// inside that method.
        /// </summary>
        public ICommand DeleteThresholdAlarmCommand => _deleteThresholdAlarmCommand ?? (_deleteThresholdAlarmCommand = new Command(() =>
        {
            ExecuteDeleteThresholdAlarmCommand();
        }));
        #endregion--Public properties--

        #region--Constructor --

        public ThresholdAlarmsDetailPageViewModel(INavigationService navigationService, IPageDialogService pageDialogService) : base(navigationService)
        {
            _navigationService = navigationService;
            _pageDialogService = pageDialogService;
        }
        #endregion--Constructor --

        #region--Private methods--

        /// <summary>
        /// Called only from OnNavigatedTo, where the type pattern guarantees a non-null alarm.
        /// </summary>
        private void BindThresholdAlarm(ThresholdAlarm alarm)
        {
            _thresholdAlarm = alarm;
            Designation = alarm.Designation;
            MeasuredVariable = alarm.MeasuredVariable;
            IsLowerLimit = alarm.IsLowerLimit;
            // Invariant culture keeps "." as the decimal separator, so a limit of 12.5 shows as
            // "12.5" even where the device uses a decimal comma.
            SelectedLimitedValue = alarm.Value.ToString(CultureInfo.InvariantCulture);
            Hysteress = alarm.Hysteresis.ToString(CultureInfo.InvariantCulture);
            UOM = alarm.UOM;
        }

        private async void ExecuteDeleteThresholdAlarmCommand()
        {
            try
            {
                // DisplayAlertAsync with accept and cancel texts returns true only when the accept
                // button ("Misc.Yes") is pressed; on cancel the method ends and nothing is
                // deleted.
                var result = await _pageDialogService.DisplayAlertAsync(GlobalUtils.Instance.TranslateKeyText("Misc.Delete", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), GlobalUtils.Instance.TranslateKeyText("sensorSubModule.ThresholdAlarmDetails.DeleteAlarmConfirmation", GlobalVariables.LanguageResourceIds.SENSORSUBMODULE), GlobalUtils.Instance.TranslateKeyText("Misc.Yes", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), GlobalUtils.Instance.TranslateKeyText("Misc.Cancel", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
                if (result)
                {
                    // The loader starts only after the user confirms, so it covers just the API
                    // call.
                    LoaderPageHandler.Instance.StartLoader(GlobalUtils.Instance.TranslateKeyText("Misc.Loader.UpdatingText", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
                    // The id is sent as text; the ?. yields null instead of throwing when no alarm
                    // has been bound.
                    if (await APIController.Instance.DeleteThresholdAlarmAsync(_thresholdAlarm?.ThresholdAlarmId.ToString()))
                    {
                        // The loader is stopped before the page is left.
                        LoaderPageHandler.Instance.StopLoader();
                        // The list reads the alarms again when it is shown.
                        await _navigationService.GoBackAsync();
                    }
                    else
                    {
                        LoaderPageHandler.Instance.StopLoader();
                        // When the API reports failure, the user stays on this page with a generic
                        // error, and the alarm stays bound, so Delete can be tried again.
                        await DisplayAlert(GlobalUtils.Instance.TranslateKeyText("Misc.Error", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), GlobalUtils.Instance.TranslateKeyText("Misc.SomethingWentWrong", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), GlobalUtils.Instance.TranslateKeyText("Misc.Ok", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures in the dialog, the API call or navigation are passed on to
                // RaiseException, which gets only their message.
                RaiseException(ex.Message);
            }
            finally
            {
                // The finally block stops the loader on every exit, including cancel and
                // exceptions.
                LoaderPageHandler.Instance.StopLoader();
            }
        }

        private void BindNavigationBarItems()
        {
            PageTitle = GlobalUtils.Instance.TranslateKeyText("sensorSubModule.pageTitle.ThresholdAlarmDetail", GlobalVariables.LanguageResourceIds.SENSORSUBMODULE);
            FacilityName = StorageContainer.Instance.selectedPlantName;
            string sensorName = StorageContainer.Instance.selectedSensorName;
            // A sensor whose name is null or empty is shown by its serial number instead.
            SensorName = !string.IsNullOrEmpty(sensorName) ? sensorName : StorageContainer.Instance.selectedSensorSerialNumber;
        }
        #endregion--Private methods--

        #region--Overrides--

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // The base handling runs before this page binds its own fields.
            base.OnNavigatedTo(parameters);
            BindNavigationBarItems();
            // Read on every arrival: coming back from an edit, tempValue holds the updated alarm.
            if (StorageContainer.Instance.tempValue is ThresholdAlarm alarm)
            {
                // If tempValue holds null or another type, the fields keep whatever was bound
                // before.
                BindThresholdAlarm(alarm);
            }
        }
        #endregion--Overrides--
    }
}
