/*
 * Shows one maintenance record picked on the maintenance list page, read from the shared
 * StorageContainer.Instance.tempValue. On each OnNavigatedTo it copies the record's title,
 * description, timestamp, author and combined network text into bindable properties. It then
 * builds the header from the equipment name and model, plus the facility name in
 * StorageContainer.Instance.selectedPlantName. The list page must store the tapped
 * EachFacilityLevelMaintenance in tempValue before navigating; any other value leaves the record
 * fields as they were.
 */
using BralaRa.Common.Core;
using BralaRa.Common.SharedResources;
using BralaRa.Model;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Forms;

namespace BralaRa.ViewModels.Menu.FacilityMaintenance
{
    public class FacilityMaintenanceDetailPageViewModel : VMBase
    {
        #region -------------Put public properties here ------------
        /// <summary>
        /// Each setter raises PropertyChanged only when the new string differs from the stored one.
        /// </summary>
        string _maintenanceTitle;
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

        string _maintenancePerformedOn;
        public string MaintenancePerformedOn
        {
            get => _maintenancePerformedOn;
            set
            {
                if (_maintenancePerformedOn != value)
                {
                    _maintenancePerformedOn = value;
                    RaisePropertyChanged(nameof(MaintenancePerformedOn));
                }
            }
        }

        string _maintenancePerformedBy;
        public string MaintenancePerformedBy
        {
            get => _maintenancePerformedBy;
            set
            {
                if (_maintenancePerformedBy != value)
                {
                    _maintenancePerformedBy = value;
                    RaisePropertyChanged(nameof(MaintenancePerformedBy));
                }
            }
        }

        /// <summary>
        /// Receives EachFacilityLevelMaintenance.NetworkName, which the list page has already
        /// extended with controller, equipment name and model.
        /// </summary>
        string _networkAndControllerName;
        public string NetworkAndControllerName
        {
            get => _networkAndControllerName;
            set
            {
                if (_networkAndControllerName != value)
                {
                    _networkAndControllerName = value;
                    RaisePropertyChanged(nameof(NetworkAndControllerName));
                }
            }
        }
        string _facilityName;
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

        #endregion

        #region --Constructor
        public FacilityMaintenanceDetailPageViewModel(INavigationService navigationService)
       : base(navigationService)
        {

        }
        #endregion

        #region --Navigation
        /// <param name="parameters">Parameters.</param>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Both helpers cast the same tempValue independently, so their order does not matter;
            // repeating them on every arrival shows the latest selection.
            GetSelectedMaintenanceDetails();
            BindNavigationBarItems();
        }
        #endregion

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
        }

        private void BindNavigationBarItems()
        {
            // The as cast gives null for an unset value or another type, and the header then keeps
            // its previous sensor text.
            EachFacilityLevelMaintenance selectedMaintenance = StorageContainer.Instance.tempValue as EachFacilityLevelMaintenance;
            if (selectedMaintenance != null)
            {
                // Example: equipment name "Pump" and model "X2" give "Pump - X2"; a null part is
                // concatenated as an empty string, giving " - X2".
                this.SensorName = selectedMaintenance?.EquipmentName + " - " + selectedMaintenance?.EquipmentModel;                                          
            }
            // Set regardless of the selection, so the facility name always follows
            // selectedPlantName.
            this.FacilityName = StorageContainer.Instance.selectedPlantName;
        }

        private void GetSelectedMaintenanceDetails()
        {
            EachFacilityLevelMaintenance selectedMaintenance = StorageContainer.Instance.tempValue as EachFacilityLevelMaintenance;
            if (selectedMaintenance != null)
            {
                this.MaintenanceTitle = selectedMaintenance?.Title;
                this.MaintenanceDescription = selectedMaintenance?.Description;
                // LogTimestamp is shown through its default ToString, with no formatting applied
                // here.
                this.MaintenancePerformedOn = selectedMaintenance?.LogTimestamp.ToString();
                this.MaintenancePerformedBy = selectedMaintenance?.UpdatedBy.ToString();
                // Already in the form network, controller, equipment and model; see
                // GetAllMaintenanceAtPlantLevel on the list page.
                this.NetworkAndControllerName = selectedMaintenance?.NetworkName;
            }
        }

    }
}
