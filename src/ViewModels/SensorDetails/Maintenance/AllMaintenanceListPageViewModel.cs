/*
 * Loads the maintenance records of the sensor whose IoT id is in
 * StorageContainer.Instance.newliveValue through APIController and exposes them as AllMaintenance.
 * The constructor starts the first load on a background task and fills the navigation bar;
 * OnNavigatedTo only calls the base, so after that only the refresh command reloads the list.
 * Tapping a record stores it in StorageContainer.Instance.tempValue, which
 * MaintenanceDetailPageViewModel reads when it is shown, so that assignment has to come before the
 * navigation. The log command opens AddNewMaintenancePage and the sensor command only shows a
 * message.
 */
using BralaRa.Common.Core;
using BralaRa.Common.SharedResources;
using BralaRa.Common.Utilities;
using BralaRa.Model;
using BralaRa.Services;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace BralaRa.ViewModels.SensorDetails.Maintenance
{
    /// <summary>
    /// Lists the maintenance history of the sensor in StorageContainer.Instance.newliveValue,
    /// newest first.
    /// </summary>
    public class AllMaintenanceListPageViewModel : VMBase
    {
        #region ---Private fields for this class
        /// <summary>
        /// Used by the commands and the tap handler; the same instance is passed to the base class.
        /// </summary>
        private readonly INavigationService _navigationService;
        ObservableCollection<Model.Maintenance> _allMaintenance;
        private string _sensorName;
        private string _facilityName;
        private string _pageTitle;
        private bool _isRefreshing;
        #endregion
        #region -------------Put public properties here ------------
        /// <summary>
        /// Bound to the tap on a list entry; its parameter is the tapped record.
        /// </summary>
        public DelegateCommand<Model.Maintenance> SelectMaintenanceTappedCommand { get; }

        public ObservableCollection<Model.Maintenance> AllMaintenance
        {
            get
            {
                return _allMaintenance;
            }
            set
            {
                // Reference comparison only; every load assigns a new collection, so each load
                // raises the change.
                if (_allMaintenance != value)
                {
                    _allMaintenance = value;
                    RaisePropertyChanged(nameof(AllMaintenance));
                }
            }
        }

        /// <summary>
        /// The selected sensor name, or its serial number when the name is null or empty.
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
        /// Translated from the sensor submodule resources in BindNavigationBarItems.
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

        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set
            {
                // Raised on every set, even when the value is unchanged.
                _isRefreshing = value;
                RaisePropertyChanged(nameof(IsRefreshing));
            }
        }

        ICommand _refreshCommand;
        /// <summary>
        /// Created on first read and cached; ExecuteRefreshCommand is async void, so the command
        /// returns before the reload ends.
        /// </summary>
        public ICommand RefreshCommand => _refreshCommand ?? (_refreshCommand = new Command(() =>
        {
            ExecuteRefreshCommand();
        }));

        ICommand _logMaintenanceCommand;
        public ICommand LogMaintenanceCommand => _logMaintenanceCommand ?? (_logMaintenanceCommand = new Command(async () =>
        {
            // Nothing in this class reloads when the user comes back from the form, so a new entry
            // shows after a refresh.
            await _navigationService.NavigateAsync("AddNewMaintenancePage");
        }));

        ICommand _sensorTappedCommand;
        /// <summary>
        /// The "Sensor" jump option is not available yet, as on the logbook page.
        /// </summary>
        public ICommand SensorTappedCommand => _sensorTappedCommand ?? (_sensorTappedCommand = new Command(() =>
        {
            // The message text comes from the dashboard module resources.
            GlobalUtils.Instance.ShowSnackBarMessage(GlobalUtils.Instance.TranslateKeyText("Misc.FeatureNotImplementedText", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), 2);
        }));
        #endregion
        #region --Constructor
        public AllMaintenanceListPageViewModel(INavigationService navigationService)
       : base(navigationService)
        {

            _navigationService = navigationService;
            SelectMaintenanceTappedCommand = new DelegateCommand<Model.Maintenance>(OnSelectMaintenanceTappedCommandExcecute);
            // As on the plant maintenance page, the first load runs on a thread-pool thread and
            // the list fills in after the page appears.
            Task.Run(async () =>
            {
                // The task is neither awaited nor kept, so the constructor returns at once;
                // failures are already caught inside GetAllMaintenanceForSensor.
                await GetAllMaintenanceForSensor();
            });

            // Runs right after the load is started, so the title bar is set without waiting for
            // the request.
            BindNavigationBarItems();
        }
        #endregion
        #region --Navigation
        /// <param name="parameters">Parameters.</param>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // No reload here, unlike the lab value list, which loads on each navigation.
            base.OnNavigatedTo(parameters);
        }
        #endregion

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
        }

        /// <summary>
        /// Stores the record before navigating so the detail page finds it when it is shown.
        /// </summary>
        private void OnSelectMaintenanceTappedCommandExcecute(Model.Maintenance selectedmaintenance)
        {
            // The detail page reads the tapped record from this shared slot.
            StorageContainer.Instance.tempValue = selectedmaintenance;
            _navigationService.NavigateAsync("MaintenanceDetailPage");
        }

        /// <summary>
        /// Reads all three values from StorageContainer each time it runs; here that is only once,
        /// from the constructor.
        /// </summary>
        private void BindNavigationBarItems()
        {
            this.FacilityName = StorageContainer.Instance.selectedPlantName;
            this.PageTitle = GlobalUtils.Instance.TranslateKeyText("sensorSubModule.pageTitle.ViewMaintenanceHistory", GlobalVariables.LanguageResourceIds.SENSORSUBMODULE);
            var sensorName = StorageContainer.Instance.selectedSensorName;
            if (!string.IsNullOrEmpty(sensorName))
            {
                this.SensorName = sensorName;
            }
            else
            {
                this.SensorName = StorageContainer.Instance.selectedSensorSerialNumber;
            }
        }

        private async Task GetAllMaintenanceForSensor()
        {
            try
            {
                LoaderPageHandler.Instance.StartLoader(GlobalUtils.Instance.TranslateKeyText("Misc.Loader.LoadingText", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
                // Needs the tapped sensor; without it the exception is reported through RaiseException.
                string iotId = StorageContainer.Instance.newliveValue.SensorEquipmentIotId;
                ObservableCollection<Model.Maintenance> allMaintenance = await APIController.Instance.GetAllMaintenanceForSensorAsync(iotId);
                // If the API returns null, the ObservableCollection constructor throws
                // ArgumentNullException, which is caught below and reported, and the list keeps
                // its earlier contents.
                AllMaintenance = new ObservableCollection<Model.Maintenance>(allMaintenance);
            }
            catch (Exception e)
            {
                RaiseException(e.Message);
            }
            finally
            {
                // Stops the loader after success and after failure alike.
                LoaderPageHandler.Instance.StopLoader();
            }
        }

        /// <summary>
        /// IsRefreshing is cleared only after the reload has finished.
        /// </summary>
        private async void ExecuteRefreshCommand()
        {
            // Because GetAllMaintenanceForSensor catches its own exceptions, IsRefreshing is
            // always cleared once the reload ends.
            this.IsRefreshing = true;
            await GetAllMaintenanceForSensor();
            this.IsRefreshing = false;
        }
    }
}
