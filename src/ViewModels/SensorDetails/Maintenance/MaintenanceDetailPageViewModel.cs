/*
 * Shows one maintenance record, read again from StorageContainer.Instance.tempValue on every
 * navigation to the page, by copying its fields into string properties for binding. OnNavigatedTo
 * first copies the record and then fills the title bar from the selected plant and sensor. One
 * command opens the form for a new maintenance entry; the other opens the reminder form and passes
 * the record's title and description as navigation parameters. Nothing is fetched from the network
 * here; all data comes from the shared storage container.
 */
using BralaRa.Common.Core;
using BralaRa.Common.SharedResources;
using BralaRa.Common.Utilities;
using Prism.Navigation;
using System.Windows.Input;
using Xamarin.Forms;

namespace BralaRa.ViewModels.SensorDetails.Maintenance
{
    /// <summary>
    /// Detail page for one maintenance record of the sensor. The record arrives through
    /// StorageContainer.Instance.tempValue, which the list page sets before navigating here.
    /// </summary>
    public class MaintenanceDetailPageViewModel : VMBase
    {
        /// <summary>
        /// Used by both commands; the same instance is passed to the base class.
        /// </summary>
        private readonly INavigationService _navigationService;

        #region -------------Put public properties here ------------
        string _pageTitle;
        /// <summary>
        /// Translated from the sensor submodule resources on every navigation to the page.
        /// </summary>
        public string PageTitle
        {
            get => _pageTitle;
            set
            {
                if (_pageTitle != value)
                {
                    _pageTitle = value;
                    RaisePropertyChanged(nameof(PageTitle));
                }
            }
        }

        string _maintenanceTitle;
        /// <summary>
        /// Also sent to the reminder form as its "Title" parameter.
        /// </summary>
        public string MaintenanceTitle
        {
            get => _maintenanceTitle;
            set
            {
                if (_maintenanceTitle != value)
                {
                    _maintenanceTitle = value;
                    RaisePropertyChanged(nameof(MaintenanceTitle));
                }
            }
        }

        string _maintenanceDescription;
        /// <summary>
        /// Also sent to the reminder form as its "Description" parameter.
        /// </summary>
        public string MaintenanceDescription
        {
            get => _maintenanceDescription;
            set
            {
                if (_maintenanceDescription != value)
                {
                    _maintenanceDescription = value;
                    RaisePropertyChanged(nameof(MaintenanceDescription));
                }
            }
        }

        string _maintenanceDate;
        /// <summary>
        /// Text ready for display, not a date value; it is set only by
        /// GetSelectedMaintenanceDetails.
        /// </summary>
        public string MaintenanceDate
        {
            get => _maintenanceDate;
            set
            {
                if (_maintenanceDate != value)
                {
                    _maintenanceDate = value;
                    RaisePropertyChanged(nameof(MaintenanceDate));
                }
            }
        }

        string _maintenanceServiceBy;
        public string MaintenanceServiceBy
        {
            get => _maintenanceServiceBy;
            set
            {
                if (_maintenanceServiceBy != value)
                {
                    _maintenanceServiceBy = value;
                    RaisePropertyChanged(nameof(MaintenanceServiceBy));
                }
            }
        }

        string _facilityName;
        /// <summary>
        /// The selected plant name from StorageContainer.
        /// </summary>
        public string FacilityName
        {
            get => _facilityName;
            set
            {
                if (_facilityName != value)
                {
                    _facilityName = value;
                    RaisePropertyChanged(nameof(FacilityName));
                }
            }
        }
        string _sensorName;
        /// <summary>
        /// The selected sensor name, or its serial number when the name is null or empty.
        /// </summary>
        public string SensorName
        {
            get => _sensorName;
            set
            {
                if (_sensorName != value)
                {
                    _sensorName = value;
                    RaisePropertyChanged(nameof(SensorName));
                }
            }
        }

        ICommand _logMaintenanceCommand;
        public ICommand LogMaintenanceCommand => _logMaintenanceCommand ?? (_logMaintenanceCommand = new Command(async () =>
        {
            // The new entry is logged for the sensor in newliveValue, not taken from the record
            // shown here.
            await _navigationService.NavigateAsync("AddNewMaintenancePage");
        }));

        ICommand _setReminderCommand;
        /// <summary>
        /// The reminder starts with the maintenance record's title and description.
        /// </summary>
        public ICommand SetReminderCommand => _setReminderCommand ?? (_setReminderCommand = new Command(async () =>
        {
            INavigationParameters param = new NavigationParameters();
            // Null is turned into an empty string so both parameters are always present with a
            // string value.
            param.Add("Title", MaintenanceTitle ?? string.Empty);
            param.Add("Description", MaintenanceDescription ?? string.Empty);
            await _navigationService.NavigateAsync("AddNewReminderPage", param);
        }));
        #endregion

        #region --Constructor
        /// <summary>
        /// Reads nothing here; the record is read in OnNavigatedTo, so each visit shows the current
        /// tempValue.
        /// </summary>
        public MaintenanceDetailPageViewModel(INavigationService navigationService)
       : base(navigationService)
        {
            _navigationService = navigationService;
        }
        #endregion

        #region --Navigation
        /// <param name="parameters">Parameters.</param>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // The record is copied before the title bar is filled; the two steps do not depend on
            // each other.
            GetSelectedMaintenanceDetails();
            BindNavigationBarItems();
        }
        #endregion

        private void BindNavigationBarItems()
        {
            this.PageTitle = GlobalUtils.Instance.TranslateKeyText("sensorSubModule.pageTitle.MaintenanceDetail", GlobalVariables.LanguageResourceIds.SENSORSUBMODULE);
            this.FacilityName = StorageContainer.Instance.selectedPlantName;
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

        private void GetSelectedMaintenanceDetails()
        {
            // The cast with as yields null when tempValue holds something else, such as a lab
            // value set by the lab value list, and then every property keeps what it held before.
            Model.Maintenance selectedMaintenance = StorageContainer.Instance.tempValue as Model.Maintenance;
            if (selectedMaintenance != null)
            {
                this.MaintenanceTitle = selectedMaintenance.Title;
                this.MaintenanceDescription = selectedMaintenance.Description;
                this.MaintenanceServiceBy = selectedMaintenance.ServiceBy;
                // The page shows the date as given, so it is formatted here as the list shows it.
                this.MaintenanceDate = selectedMaintenance.LogTimestamp.ToLocalTime().ToString("dd-MMM-yyyy hh:mm tt");
            }
        }
    }
}
