/*
 * Shows one alert that was picked on the alerts list page. The list page puts the tapped
 * AlertsUIBindingModel into StorageContainer.Instance.tempValue and then navigates here.
 * OnNavigatedTo copies that model's already translated and formatted fields into bindable
 * properties, and takes the facility name from StorageContainer.Instance.selectedPlantName.
 * Nothing is fetched from a server, so the page shows only what the list page prepared, and the
 * hand-off works only if tempValue is set before navigation starts.
 */
using BralaRa.Common.Core;
using BralaRa.Common.SharedResources;
using BralaRa.Common.Utilities;
using BralaRa.Model;
using Prism.Navigation;
using System;
using Xamarin.Essentials;
namespace BralaRa.ViewModels.Menu.FacilityAlerts
{
    /// <summary>
    /// FacilityAlertDetailPageViewModel
    /// </summary>
    /// <seealso cref="BralaRa.ViewModels.VMBase" />
    public class FacilityAlertDetailPageViewModel : VMBase
    {

        #region --Private variables--

        private string _sensorName;
        string _facilityName;
        private string _alertTitle;
        private string _alertDescription;
        private string _alertTriggeredDateTime;
        private string _alertImageSource;
        private string _networkName;
        private string _sensorDetails;
        #endregion--Private variables--

        #region--Public properties--                    
        /// <summary>
        /// Holds no state of its own at construction; every property stays null until OnNavigatedTo
        /// reads the shared storage.
        /// </summary>
        public FacilityAlertDetailPageViewModel(INavigationService navigationService)
            : base(navigationService)
        {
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
                // Each setter in this class compares first and raises PropertyChanged only when
                // the text actually changes, so assigning the same value again does not refresh
                // the view.
                if(_sensorName != value)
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
        /// Alert Title
        /// </summary>
        public string AlertTitle
        {
            get
            {
                return _alertTitle;
            }
            set
            {
                if (_alertTitle != value)
                {
                    _alertTitle = value;
                    RaisePropertyChanged(nameof(AlertTitle));
                }
            }
        }

        /// <summary>
        /// Alert Description
        /// </summary>
        public string AlertDescription
        {
            get
            {
                return _alertDescription;
            }
            set
            {
                if (_alertDescription != value)
                {
                    _alertDescription = value;
                    RaisePropertyChanged(nameof(AlertDescription));
                }
            }
        }

        /// <summary>
        /// Alert Triggered DateTime
        /// </summary>
        public string AlertTriggeredDateTime
        {
            get
            {
                return _alertTriggeredDateTime;
            }
            set
            {
                if (_alertTriggeredDateTime != value)
                {
                    _alertTriggeredDateTime = value;
                    RaisePropertyChanged(nameof(AlertTriggeredDateTime));
                }
            }
        }

        /// <summary>
        /// Alert Image Source
        /// </summary>
        public string AlertImageSource
        {
            get
            {
                return _alertImageSource;
            }
            set
            {
                if (_alertImageSource != value)
                {
                    _alertImageSource = value;
                    RaisePropertyChanged(nameof(AlertImageSource));
                }
            }
        }


        /// <summary>
        /// Network Name
        /// </summary>
        public string NetworkName
        {
            get
            {
                return _networkName;
            }
            set
            {
                if (_networkName != value)
                {
                    _networkName = value;
                    RaisePropertyChanged(nameof(NetworkName));
                }
            }
        }
        /// <summary>
        /// Sensor Details
        /// </summary>
        public string SensorDetails
        {
            get
            {
                return _sensorDetails;
            }
            set
            {
                if (_sensorDetails != value)
                {
                    _sensorDetails = value;
                    RaisePropertyChanged(nameof(SensorDetails));
                }
            }
        }
        #endregion--Public properties--

        #region--Private methods--

        /// <summary>
        /// GetAlertDetails
        /// </summary>
        /// <returns></returns>
        private void GetAlertDetails()
        {
            try
            {
                // The as cast yields null when tempValue is empty or holds another type, and then
                // every alert property keeps its current value instead of throwing.
                var details = StorageContainer.Instance.tempValue as AlertsUIBindingModel;
                if (details != null)
                {
                    AlertTitle = details.AlertTitle;
                    AlertDescription = details.AlertDescription;
                    // The list page stores this value as text already formatted as dd-MMM-yyyy
                    // hh:mm tt in local time, and ToString passes that text through unchanged.
                    AlertTriggeredDateTime = details.AlertDateTime.ToString();
                    // The priority text from the list model is placed in the image source property
                    // as is, with no mapping in this class.
                    AlertImageSource = details.Priority;
                    // The controller name of the alert is what the page shows as its network name.
                    NetworkName = details.ControllerName;
                    SensorDetails = details.SensorDetails;
                }
            }
            catch (Exception err)
            {
                // Any failure while copying is reduced to its message through RaiseException, and
                // the properties that were already assigned keep their new values.
                RaiseException(err.Message);
            }
        }
        
        /// <summary>
        /// BindNavigationBarItems
        /// </summary>
        private void BindNavigationBarItems()
        {
            FacilityLevelEachAlert fetchedAlert = StorageContainer.Instance.tempValue as FacilityLevelEachAlert;
            // Uses the same shared plant name that the list pages show in their headers.
            FacilityName = StorageContainer.Instance.selectedPlantName;
        }


        #endregion--Private methods--

        #region --Overrides---

        /// <summary>
        /// On Navigated To.
        /// </summary>
        /// <param name="parameters">The Navigation parameters.</param>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Both calls read StorageContainer only. Because tempValue is set by the list page
            // just before it navigates, the data is read on every arrival at this page.
            GetAlertDetails();
            BindNavigationBarItems();

        }

        #endregion --Overrides---
    }
}
