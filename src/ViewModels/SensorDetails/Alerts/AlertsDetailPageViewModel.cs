/*
 * Shows one sensor alert that the alerts list page picked. On each OnNavigatedTo, GetAlertDetails
 * copies the alert's fields from StorageContainer.Instance.tempValue into bindable string
 * properties. BindNavigationBarItems then fills the header from the plant and sensor selection
 * kept in StorageContainer. So tempValue must hold an AlertsUIBindingModel before this page is
 * opened. Two lazily built commands open the maintenance and reminder pages, and the reminder one
 * passes the alert's title and description along as navigation parameters.
 */
using BralaRa.Common.Core;
using BralaRa.Common.SharedResources;
using BralaRa.Common.Utilities;
using BralaRa.Model;
using Prism.Navigation;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace BralaRa.ViewModels.SensorDetails.Alerts
{
    /// <summary>
    /// AlertsDetailPageViewModel: one alert of the sensor, handed over by the list page in
    /// StorageContainer.Instance.tempValue.
    /// </summary>
    /// <seealso cref="BralaRa.ViewModels.VMBase" />
    public class AlertsDetailPageViewModel : VMBase
    {

        #region --Private variables--

        /// <summary>
        /// Kept for the two commands, which navigate from here to the maintenance and reminder
        /// pages.
        /// </summary>
        INavigationService _navigationService;
        private string _pageTitle;
        private string _sensorName;
        string _facilityName;
        private string _alertTitle;
        private string _alertDescription;
        private string _alertTriggeredDateTime;
        private string _alertImageSource;
        private string _networkName;
        private string _sensorInfo;
        /// <summary>
        /// Both command fields start null and are filled on the first read of their property, so
        /// every binding that reads the property gets the same command instance.
        /// </summary>
        private ICommand _logMaintenanceCommand;
        private ICommand _setReminderCommand;
        #endregion--Private variables--

        #region--Public properties--
        /// <summary>
        /// Nothing is loaded at construction. All values are read in OnNavigatedTo.
        /// </summary>
        public AlertsDetailPageViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            _navigationService = navigationService;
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
                // Every setter in this class follows this pattern: PropertyChanged is raised only
                // when the new string differs, so binding the same alert a second time causes no
                // change notifications.
                if (_pageTitle != value)
                {
                    _pageTitle = value;
                    RaisePropertyChanged(nameof(PageTitle));
                }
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
        /// Alert Image Source: the alert's priority, which the page's converter turns into the icon.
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
        /// Sensor Info: sensor id and model
        /// </summary>
        public string SensorInfo
        {
            get
            {
                return _sensorInfo;
            }
            set
            {
                if (_sensorInfo != value)
                {
                    _sensorInfo = value;
                    RaisePropertyChanged(nameof(SensorInfo));
                }
            }
        }

        /// <summary>
        /// Log maintenance command (jump to section, centre)
        /// </summary>
        public ICommand LogMaintenanceCommand
        {
            get
            {
                // The ?? builds the Command on the first read and returns the cached one
                // afterwards; the lambda is async, so the navigation is awaited inside the lambda
                // while Command itself does not wait for it.
                return _logMaintenanceCommand ?? (_logMaintenanceCommand = new Command(async () =>
                {
                    await _navigationService.NavigateAsync("AddNewMaintenancePage");
                }));
            }
        }

        /// <summary>
        /// Set reminder command (jump to section, right): the reminder starts with the alert's
        /// title and description.
        /// </summary>
        public ICommand SetReminderCommand
        {
            get
            {
                return _setReminderCommand ?? (_setReminderCommand = new Command(async () =>
                {
                    // A fresh parameter set is built on each tap, so the values always reflect the
                    // alert shown at that moment rather than the one at command creation.
                    INavigationParameters param = new NavigationParameters();
                    // The ?? keeps both parameters non-null: if no alert was bound, the reminder
                    // page receives empty strings, e.g. AlertTitle null is sent as "" under the
                    // key "Title".
                    param.Add("Title", AlertTitle ?? string.Empty);
                    param.Add("Description", AlertDescription ?? string.Empty);
                    await _navigationService.NavigateAsync("AddNewReminderPage", param);
                }));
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
                // The list page stores the tapped AlertsUIBindingModel in tempValue before
                // navigating.
                var details = StorageContainer.Instance.tempValue as AlertsUIBindingModel;
                // When tempValue is null or holds another type, the as-cast gives null and no
                // property is changed, so the page shows whatever the properties already held,
                // which is null on a fresh instance.
                if (details != null)
                {
                    AlertTitle = details.AlertTitle;
                    AlertDescription = details.AlertDescription;
                    AlertTriggeredDateTime = details.AlertDateTime;
                    AlertImageSource = details.Priority;
                    NetworkName = details.ControllerName;
                    // SensorDetails already arrives as one line of sensor id and model joined by "
                    // - ", built by the list page, so it is passed on without further formatting.
                    SensorInfo = details.SensorDetails;
                }
            }
            catch (Exception err)
            {
                // Only the message is passed on; properties assigned before the failure keep their
                // new values, so the page can show a partly filled alert.
                RaiseException(err.Message);
            }
        }

        /// <summary>
        /// BindNavigationBarItems
        /// </summary>
        private void BindNavigationBarItems()
        {
            // The header is rebuilt from StorageContainer on every show, so it follows the plant
            // and sensor selected at that moment.
            PageTitle = GlobalUtils.Instance.TranslateKeyText("sensorSubModule.pageTitle.AlertDetail", GlobalVariables.LanguageResourceIds.SENSORSUBMODULE);
            FacilityName = StorageContainer.Instance.selectedPlantName;
            var sensorName = StorageContainer.Instance.selectedSensorName;
            // An empty or null sensor name falls back to the serial number, e.g. name "" with
            // serial "A1" shows "A1" as SensorName.
            if (!string.IsNullOrEmpty(sensorName))
            {
                SensorName = sensorName;
            }
            else
            {
                SensorName = StorageContainer.Instance.selectedSensorSerialNumber;
            }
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
            // Alert fields first, then the header; the two methods read different StorageContainer
            // values and do not depend on each other's results.
            GetAlertDetails();
            BindNavigationBarItems();
        }

        #endregion --Overrides---
    }
}
