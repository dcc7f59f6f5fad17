/*
 * Lists the threshold alarms of the selected sensor. On each OnNavigatedTo, the navigation bar is
 * filled from StorageContainer's stored names, and the alarms are requested from APIController for
 * the SensorEquipmentIotId in StorageContainer.newliveValue. A successful result replaces both the
 * raw list and a new ObservableCollection bound to the UI. Pull-to-refresh runs the same load,
 * with IsRefreshing set around it. Tapping an alarm stores it in StorageContainer.tempValue before
 * the detail page opens, and the add and reminder commands navigate without parameters.
 */
using BralaRa.Common.Core;
using BralaRa.Common.SharedResources;
using BralaRa.Common.Utilities;
using BralaRa.Model;
using BralaRa.Services;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace BralaRa.ViewModels.SensorDetails.ThresholdAlarms
{
    /// <summary>
    /// The threshold alarms defined on the selected sensor. The list is read again each time the
    /// page is shown, so an alarm added, edited or deleted on the pages opened from here shows on
    /// return.
    /// </summary>
    public class ThresholdAlarmsListPageViewModel : VMBase
    {
        #region --Private variables--

        INavigationService _navigationService;
        /// <summary>
        /// Holds the same alarms as the binding list; both are replaced together on each load, and
        /// neither is edited in place.
        /// </summary>
        private List<ThresholdAlarm> _allThresholdAlarmsList;
        /// <summary>
        /// Each load assigns a new collection rather than clearing and refilling it, so the
        /// setter's reference check raises PropertyChanged every time.
        /// </summary>
        private ObservableCollection<ThresholdAlarm> _thresholdAlarmsUIBindingList;
        bool _isRefreshing;
        string _sensorName;
        string _facilityName;
        string _pageTitle;
        private ICommand _refreshCommand;
        private ICommand _addThresholdAlarmsCommand;
        private ICommand _setReminderCommand;
        #endregion--Private variables--

        #region--Public properties--

        /// <summary>
        /// Opens the detail page of the tapped alarm.
        /// </summary>
        public DelegateCommand<ThresholdAlarm> ThresholdAlarmsTappedCommand { get; }

        /// <summary>
        /// The alarms as read; the no-data image shows while it is null or empty.
        /// </summary>
        public List<ThresholdAlarm> AllThresholdAlarmsList
        {
            get { return _allThresholdAlarmsList; }
            set
            {
                _allThresholdAlarmsList = value;
                RaisePropertyChanged(nameof(AllThresholdAlarmsList));
            }
        }

        public ObservableCollection<ThresholdAlarm> ThresholdAlarmsUIBindingList
        {
            get { return _thresholdAlarmsUIBindingList; }
            set
            {
                if (_thresholdAlarmsUIBindingList != value)
                {
                    _thresholdAlarmsUIBindingList = value;
                    RaisePropertyChanged(nameof(ThresholdAlarmsUIBindingList));
                }
            }
        }

        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set
            {
                _isRefreshing = value;
                RaisePropertyChanged(nameof(IsRefreshing));
            }
        }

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
        /// The command runs synchronously; the load happens in the async void
        /// ExecuteRefreshCommand.
        /// </summary>
        public ICommand RefreshCommand => _refreshCommand ?? (_refreshCommand = new Command(() =>
        {
            ExecuteRefreshCommand();
        }));

        /// <summary>
        /// "Set alarm": the form for a new alarm.
        /// </summary>
        public ICommand AddThresholdAlarmsCommand => _addThresholdAlarmsCommand ?? (_addThresholdAlarmsCommand = new Command(async () =>
        {
            // No parameters are passed here, whereas the detail page's edit passes the alarm under
            // "thresholdAlarm".
            await _navigationService.NavigateAsync("AddNewThresholdAlarmPage");
        }));

        public ICommand SetReminderCommand => _setReminderCommand ?? (_setReminderCommand = new Command(async () =>
        {
            await _navigationService.NavigateAsync("AddNewReminderPage");
        }));
        #endregion--Public properties--

        #region--Constructor --

        public ThresholdAlarmsListPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;
            // DelegateCommand<ThresholdAlarm> receives the tapped item as its command parameter.
            ThresholdAlarmsTappedCommand = new DelegateCommand<ThresholdAlarm>(OnThresholdAlarmsTappedCommandExecute);
        }
        #endregion--Constructor --

        #region--Private methods--

        /// <summary>
        /// Shared by OnNavigatedTo and pull-to-refresh, so both show the loader and report errors
        /// the same way.
        /// </summary>
        private async Task GetThresholdAlarmsListAsync()
        {
            try
            {
                // StorageContainer.newliveValue must be set before this runs; otherwise reading
                // its SensorEquipmentIotId throws, and the catch below reports the error.
                LoaderPageHandler.Instance.StartLoader(GlobalUtils.Instance.TranslateKeyText("Misc.Loader.LoadingText", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
                // A null result (the request failed) leaves the list shown before.
                var allAlarms = await APIController.Instance.GetAllThresholdAlarmsAsync(StorageContainer.Instance.newliveValue.SensorEquipmentIotId);
                if (allAlarms != null)
                {
                    AllThresholdAlarmsList = allAlarms;
                    // The collection is built from the same list, so both hold the same alarm
                    // objects.
                    ThresholdAlarmsUIBindingList = new ObservableCollection<ThresholdAlarm>(allAlarms);
                }
            }
            catch (Exception err)
            {
                // On an exception, both lists keep their previous contents.
                RaiseException(err.Message);
            }
            finally
            {
                LoaderPageHandler.Instance.StopLoader();
            }
        }

        /// <summary>
        /// GetThresholdAlarmsListAsync catches its own exceptions, so IsRefreshing is reset even
        /// when the load fails.
        /// </summary>
        private async void ExecuteRefreshCommand()
        {
            IsRefreshing = true;
            await GetThresholdAlarmsListAsync();
            IsRefreshing = false;
        }

        private async void OnThresholdAlarmsTappedCommandExecute(ThresholdAlarm selectedAlarm)
        {
            // The detail page reads the alarm from tempValue when it is shown.
            StorageContainer.Instance.tempValue = selectedAlarm;
            // No navigation parameters are passed here; the alarm travels only through tempValue.
            await _navigationService.NavigateAsync("ThresholdAlarmsDetailPage");
        }

        private void BindNavigationBarItems()
        {
            PageTitle = GlobalUtils.Instance.TranslateKeyText("sensorSubModule.pageTitle.ManageThreshold", GlobalVariables.LanguageResourceIds.SENSORSUBMODULE);
            FacilityName = StorageContainer.Instance.selectedPlantName;
            string sensorName = StorageContainer.Instance.selectedSensorName;
            // A sensor whose name is null or empty is shown by its serial number instead.
            SensorName = !string.IsNullOrEmpty(sensorName) ? sensorName : StorageContainer.Instance.selectedSensorSerialNumber;
        }
        #endregion--Private methods--

        #region--Overrides--

        /// <summary>
        /// The method is async void because it overrides a void method, so the caller does not wait
        /// for the load.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            BindNavigationBarItems();
            // The load is awaited after the bar is bound, so the title and names are already set
            // while the loader is up.
            await GetThresholdAlarmsListAsync();
        }
        #endregion--Overrides--
    }
}
