/*
 * Lists the alerts of the sensor held in StorageContainer.Instance.newliveValue, for the plant
 * whose id is kept in SecureStorage. The constructor starts GetAlertsListAsync on a worker thread
 * without awaiting it. That method fetches the raw alerts from APIController, keeps them in
 * AllAlertsList and passes them to FetchAlertDetailsFromResourceFile. That method turns each alert
 * into an AlertsUIBindingModel row with a translated title and description, a local time and a
 * sensor line. Pull-to-refresh repeats the same fetch. Tapping a row stores it in tempValue and
 * opens AlertsDetailPage, which reads it from there. The header is filled on each OnNavigatedTo.
 */
using BralaRa.Common.Core;
using BralaRa.Common.SharedResources;
using BralaRa.Common.Utilities;
using BralaRa.Model;
using BralaRa.Services;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace BralaRa.ViewModels.SensorDetails.Alerts
{
    /// <summary>
    /// AlertsListPageViewModel: the alerts raised by the sensor in StorageContainer.Instance.newliveValue.
    /// </summary>
    /// <seealso cref="BralaRa.ViewModels.VMBase" />
    public class AlertsListPageViewModel : VMBase
    {

        #region --Private variables--

        INavigationService _navigationService;
        /// <summary>
        /// Raw alerts as returned by the API; the display rows built from them are kept separately
        /// in _alertsUIBindingList.
        /// </summary>
        private ObservableCollection<EachAlert> _allAlertList;
        private ObservableCollection<AlertsUIBindingModel> _alertsUIBindingList;
        bool _isRefreshing;
        string _sensorName;
        string _facilityName;
        string _pageTitle;
        private ICommand _refreshCommand;
        private ICommand _logMaintenanceCommand;
        private ICommand _setReminderCommand;
        #endregion--Private variables--

        #region--Public properties--

        /// <summary>
        /// Select AlertCommand
        /// </summary>
        public DelegateCommand<AlertsUIBindingModel> SelectAlertTappedCommand { get; }

        /// <summary>
        /// All AlertList
        /// </summary>
        public ObservableCollection<EachAlert> AllAlertsList
        {
            get
            {
                return _allAlertList;
            }
            set
            {
                // Unlike most setters here, this one and IsRefreshing raise PropertyChanged on
                // every assignment, even when the same value is assigned again.
                _allAlertList = value;
                RaisePropertyChanged(nameof(AllAlertsList));
            }
        }

        /// <summary>
        /// AlertUIBinding List
        /// </summary>
        public ObservableCollection<AlertsUIBindingModel> AlertsUIBindingList
        {
            get
            {
                return _alertsUIBindingList;
            }
            set
            {
                // The list is replaced as a whole collection on each fetch rather than edited in
                // place, so this check compares references only.
                if (_alertsUIBindingList != value)
                {
                    _alertsUIBindingList = value;
                    RaisePropertyChanged(nameof(AlertsUIBindingList));
                }
            }
        }

        /// <summary>
        /// Is refreshing
        /// </summary>
        public bool IsRefreshing
        {
            get
            {
                return _isRefreshing;
            }
            set
            {
                // ExecuteRefreshCommand sets this to true before a fetch and back to false after
                // it.
                _isRefreshing = value;
                RaisePropertyChanged(nameof(IsRefreshing));
            }
        }

        /// <summary>
        /// Sensor Name
        /// </summary>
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

        /// <summary>
        /// Facility Name
        /// </summary>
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

        /// <summary>
        /// Page Title
        /// </summary>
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

        /// <summary>
        /// Refresh command
        /// </summary>
        public ICommand RefreshCommand
        {
            get
            {
                // Commands are created on the first read and cached in their fields, so bindings
                // keep one instance per command.
                return _refreshCommand ?? (_refreshCommand = new Command(() =>
                {
                    ExecuteRefreshCommand();
                }));
            }
        }

        /// <summary>
        /// Log maintenance command (jump to section, centre)
        /// </summary>
        public ICommand LogMaintenanceCommand
        {
            get
            {
                return _logMaintenanceCommand ?? (_logMaintenanceCommand = new Command(async () =>
                {
                    await _navigationService.NavigateAsync("AddNewMaintenancePage");
                }));
            }
        }

        /// <summary>
        /// Set reminder command (jump to section, right)
        /// </summary>
        public ICommand SetReminderCommand
        {
            get
            {
                return _setReminderCommand ?? (_setReminderCommand = new Command(async () =>
                {
                    // Unlike the detail page's reminder command, this one passes no navigation
                    // parameters, so the reminder page gets no title or description from here.
                    await _navigationService.NavigateAsync("AddNewReminderPage");
                }));
            }
        }
        #endregion--Public properties--

        #region--Constructor --

        /// <summary>
        /// Sensor Alert List page view model
        /// </summary>
        /// <param name="navigationService"></param>
        public AlertsListPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;
            SelectAlertTappedCommand = new DelegateCommand<AlertsUIBindingModel>(OnSelectAlertTappedCommandExcecute);
            // As on the plant alerts page, the list is fetched on a worker thread and not awaited.
            Task.Run(async () =>
            {
                // GetAlertsListAsync catches its own exceptions, so failures go to RaiseException
                // instead of staying in the discarded task.
                await GetAlertsListAsync();
            });
        }

        /// <summary>
        /// Get Alerts List Async
        /// </summary>
        /// <returns></returns>
        private async Task GetAlertsListAsync()
        {
            try
            {
                LoaderPageHandler.Instance.StartLoader(GlobalUtils.Instance.TranslateKeyText("Misc.Loader.LoadingText", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
                // A null or empty plant id skips the fetch entirely; the loader still stops in
                // finally, and both lists keep their old contents, which are null on the first
                // load.
                string plantId = await SecureStorage.GetAsync("Plantid");

                if (!string.IsNullOrEmpty(plantId))
                {
                    // Needs StorageContainer.Instance.newliveValue (the tapped sensor); without it
                    // the NullReferenceException is reported through RaiseException.
                    string iotId = StorageContainer.Instance.newliveValue.SensorEquipmentIotId;
                    // A null list from the API makes the ObservableCollection constructor throw
                    // ArgumentNullException, which reaches RaiseException and leaves the shown
                    // rows unchanged.
                    List<EachAlert> allAlerts = await APIController.Instance.GetAllSensorAlertsAsync(plantId, iotId);
                    AllAlertsList = new ObservableCollection<EachAlert>(allAlerts);
                    // The rows are rebuilt from the raw alerts on each call, so a refresh replaces
                    // every row at once.
                    FetchAlertDetailsFromResourceFile(AllAlertsList);
                }
            }
            catch (Exception err)
            {
                RaiseException(err.Message);
            }
            finally
            {
                LoaderPageHandler.Instance.StopLoader();
            }
        }

        /// <summary>
        /// Builds the rows shown from the alerts, with title and description from the logbook codes.
        /// </summary>
        /// <param name="allAlertsList"></param>
        private void FetchAlertDetailsFromResourceFile(ObservableCollection<EachAlert> allAlertsList)
        {
            try
            {
                List<AlertsUIBindingModel> alertsList = new List<AlertsUIBindingModel>();

                // An exception for any single alert, such as a null ErrorCode or one shorter than
                // five characters, ends the loop. AlertsUIBindingList is then not replaced, so no
                // row from this fetch is shown.
                foreach (EachAlert eachAlert in allAlertsList)
                {
                    // The first five characters of ErrorCode form the resource key.
                    string alertCode = eachAlert.ErrorCode.Substring(0, 5);
                    string description = string.Empty;
                    // The logbook resource holds each description as a JSON array of lines, which
                    // is turned back into one text below.
                    string descriptionfromFile = GlobalUtils.Instance.TranslateKeyDescriptionForLogbook(alertCode + ".description", GlobalVariables.LanguageResourceIds.LOGBOOKCODES);
                    if (!string.IsNullOrEmpty(descriptionfromFile))
                    {
                        List<string> descList = JsonConvert.DeserializeObject<List<string>>(descriptionfromFile);

                        // Lines are joined with newlines and the last newline is trimmed, e.g.
                        // ["Check pump", "Call service"] gives "Check pump\nCall service". A null
                        // or empty array, or one whose first line is "", leaves the description
                        // empty.
                        if (descList != null && descList.Count > 0 && descList[0] != "")
                        {
                            foreach (string item in descList)
                            {
                                description += item + "\n";
                            }
                            description = description.TrimEnd('\n');
                        }
                    }

                    // EpochTime is read as milliseconds after this UTC instant, e.g. 60000 lands
                    // one minute past it, and the result is shifted to device local time.
                    var start = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

                    // The format "dd-MMM-yyyy hh:mm tt" gives a 12-hour clock with an AM/PM
                    // designator and a month abbreviation in the current culture. The title uses
                    // the same five-character code with ".title". SensorDetails joins id and
                    // model, e.g. "S1" and "M2" give "S1 - M2".
                    alertsList.Add(new AlertsUIBindingModel
                    {
                        AlertId = eachAlert.LogbookId,
                        AlertTitle = GlobalUtils.Instance.TranslateKeyTitleForLogbook(alertCode + ".title", GlobalVariables.LanguageResourceIds.LOGBOOKCODES),
                        AlertDescription = description,
                        AlertDateTime = start.AddMilliseconds(eachAlert.EpochTime).ToLocalTime().ToString("dd-MMM-yyyy hh:mm tt"),
                        ControllerName = eachAlert.ControllerName,
                        SensorDetails = eachAlert.SensorId + " - " + eachAlert.EquipmentModel,
                        Priority = eachAlert.Priority
                    });
                }
                // Assigned once after the loop, so bindings never see a partly built list.
                AlertsUIBindingList = new ObservableCollection<AlertsUIBindingModel>(alertsList);
            }
            catch (Exception err)
            {
                RaiseException(err.Message);
            }
        }

        /// <summary>
        /// Execute Refresh command
        /// </summary>
        private async void ExecuteRefreshCommand()
        {
            // Because GetAlertsListAsync handles its own exceptions, IsRefreshing also returns to
            // false after a failed fetch.
            IsRefreshing = true;
            await GetAlertsListAsync();
            IsRefreshing = false;
        }

        /// <summary>
        /// Alert Item Tapped Navigate to alert detail page
        /// </summary>
        /// <param name="selectedAlert"></param>
        private async void OnSelectAlertTappedCommandExcecute(AlertsUIBindingModel selectedAlert)
        {
            // AlertsDetailPageViewModel reads the alert from tempValue in OnNavigatedTo.
            StorageContainer.Instance.tempValue = selectedAlert;
            await _navigationService.NavigateAsync("AlertsDetailPage");
        }
        #endregion--Constructor --

        #region--Overrides--

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // The header is refreshed on every show, while the alert list is fetched only in the
            // constructor and on refresh.
            BindNavigationBarItems();
        }

        /// <summary>
        /// BindNavigationBarItems
        /// </summary>
        private void BindNavigationBarItems()
        {
            PageTitle = GlobalUtils.Instance.TranslateKeyText("sensorSubModule.pageTitle.SensorAlerts", GlobalVariables.LanguageResourceIds.SENSORSUBMODULE);
            FacilityName = StorageContainer.Instance.selectedPlantName;
            // Falls back to the serial number when the sensor has no name.
            var sensorName = StorageContainer.Instance.selectedSensorName;
            if (!string.IsNullOrEmpty(sensorName))
            {
                SensorName = sensorName;
            }
            else
            {
                SensorName = StorageContainer.Instance.selectedSensorSerialNumber;
            }
        }
        #endregion--Overrides--
    }
}
