/*
 * Builds the sensor-detail menu the user picks from and fills the header fields shown above it.
 * Two helper classes each return a new ObservableCollection of SensorMenu entries, with titles
 * looked up through GlobalUtils translation keys and icon names written as fixed strings.
 * SensorMenuPageViewModel does all its loading in its constructor: it builds its menu, copies live
 * readings from the shared StorageContainer.Instance.newliveValue, and starts an API call for the
 * last maintenance date without awaiting it. A tap runs SensorMenuTappedCommand, which picks a
 * Prism navigation target or a snackbar message by the tapped item's icon name.
 */
using BralaRa.Common.Core;
using BralaRa.Common.SharedResources;
using BralaRa.Common.Utilities;
using BralaRa.Model;
using BralaRa.Services;
using BralaRa.Views;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.ObjectModel;

namespace BralaRa.ViewModels.SensorDetails.SensorMenus
{
    /// <summary>
    /// Each call builds a new list of seven entries, so the titles use whatever language
    /// GlobalUtils holds at that moment. A list built earlier keeps its old titles.
    /// </summary>
    public class SensorMenuItems
    {
        /// <summary>
        /// These icon names are the keys SensorMenuTappedCommandExecute switches on. Renaming one
        /// here without changing its case there leaves that item doing nothing when tapped.
        /// </summary>
        public ObservableCollection<SensorMenu> GetMenuItemsforSensorMenuPage()
        {
            return new ObservableCollection<SensorMenu>()
            {
                new SensorMenu() { Title = GlobalUtils.Instance.TranslateKeyText("sensorModule.pageTitle.ViewRecordedValues", GlobalVariables.LanguageResourceIds.SENSORMODULE), Icon = "icon_graph_dark_blue"},
                 new SensorMenu() { Title = GlobalUtils.Instance.TranslateKeyText("sensorModule.pageTitle.AlertsAndSuggestedMaintenance", GlobalVariables.LanguageResourceIds.SENSORMODULE), Icon = "icon_alert_dark_blue"},
                new SensorMenu() { Title = GlobalUtils.Instance.TranslateKeyText("sensorModule.pageTitle.ViewLogbookMessages", GlobalVariables.LanguageResourceIds.SENSORMODULE), Icon = "icon_logbook_dark_blue"},
              
                new SensorMenu() { Title = GlobalUtils.Instance.TranslateKeyText("sensorModule.pageTitle.ViewSensorSettings", GlobalVariables.LanguageResourceIds.SENSORMODULE), Icon = "icon_sensor_setting_dark_blue"},
                new SensorMenu() { Title = GlobalUtils.Instance.TranslateKeyText("sensorModule.pageTitle.ShareSensorData", GlobalVariables.LanguageResourceIds.SENSORMODULE), Icon = "icon_share_dark_blue"},
                new SensorMenu() { Title = GlobalUtils.Instance.TranslateKeyText("sensorModule.pageTitle.LabValues", GlobalVariables.LanguageResourceIds.SENSORMODULE), Icon = "icon_calibration_dark_blue"},
                new SensorMenu() { Title = GlobalUtils.Instance.TranslateKeyText("sensorModule.pageTitle.FAQs", GlobalVariables.LanguageResourceIds.SENSORMODULE), Icon = "icon_faq_dark_blue"},
           

            };
        }
    }

    /// <summary>
    /// Builds the alerts and maintenance submenu entries the same way, as one new collection per
    /// call.
    /// </summary>
    public class SensorDetailsSubMenuItems
    {
        /// <summary>
        /// Of the eight entries, the last has a fixed English title instead of a translated key. It
        /// also shares its icon name with the ManageThreshold entry, so the icon alone does not
        /// tell those two apart.
        /// </summary>
        public ObservableCollection<SensorMenu> GetMenuItemsforSensorSubMenuPage()
        {
            return new ObservableCollection<SensorMenu>()
            {
                  new SensorMenu() { Title = GlobalUtils.Instance.TranslateKeyText("sensorSubModule.pageTitle.SensorAlerts", GlobalVariables.LanguageResourceIds.SENSORSUBMODULE), Icon = "icon_alert_bell_dark_blue"},
                  new SensorMenu() { Title = GlobalUtils.Instance.TranslateKeyText("sensorSubModule.pageTitle.SuggestedMaintenance", GlobalVariables.LanguageResourceIds.SENSORSUBMODULE), Icon = "icon_suggested_maintenance_dark_blue"},
                  new SensorMenu() { Title = GlobalUtils.Instance.TranslateKeyText("sensorSubModule.pageTitle.LogMaintenance", GlobalVariables.LanguageResourceIds.SENSORSUBMODULE), Icon = "icon_plus_dark_blue"},
                  new SensorMenu() { Title = GlobalUtils.Instance.TranslateKeyText("sensorSubModule.pageTitle.ViewMaintenanceHistory", GlobalVariables.LanguageResourceIds.SENSORSUBMODULE), Icon = "icon_maintenance_dark_blue"},
                  new SensorMenu() { Title = GlobalUtils.Instance.TranslateKeyText("sensorSubModule.pageTitle.SetUpReminders", GlobalVariables.LanguageResourceIds.SENSORSUBMODULE), Icon = "icon_reminder_clock_dark_blue"},
                  new SensorMenu() { Title = GlobalUtils.Instance.TranslateKeyText("sensorSubModule.pageTitle.ViewCustomizedReminders", GlobalVariables.LanguageResourceIds.SENSORSUBMODULE), Icon = "icon_reminders_dark_blue"},
                new SensorMenu() { Title = GlobalUtils.Instance.TranslateKeyText("sensorSubModule.pageTitle.ManageThreshold", GlobalVariables.LanguageResourceIds.SENSORSUBMODULE), Icon = "icon_threshold_dark_blue"},
                 new SensorMenu() { Title = "Threshold Alarm", Icon = "icon_threshold_dark_blue"},

            };
        }
    }
    /// <summary>
    /// Each string property setter raises PropertyChanged only when the new text differs by
    /// ordinary string equality. Assigning equal text, or null over null, sends no notification to
    /// the view.
    /// </summary>
    public class SensorMenuPageViewModel: VMBase
    {
        #region Private Variables
        private INavigationService _navigationService;
        private ObservableCollection<SensorMenu> _sensorMenuItems;
        private string _sensorName;
        private string _facilityName;
        private string _parameterName;
        private string _sensorNumber;
        private string _sensorSerialNumber;
        private string _controllerName;
        private string _processName;
        private string _mainValue;
        private string _mainValueUoM;
        private string _subValue;
        private string _subValueUoM;
        /// <summary>
        /// Holds either a formatted day-month-year string or the translated no-last-maintenance
        /// text. It stays null until BindLastMaintanceDate completes, and also stays null if that
        /// call fails.
        /// </summary>
        private string _lastMaintenanceDate;

        #endregion
        #region Public Commands
        public DelegateCommand<SensorMenu> SensorMenuTappedCommand { get; }
        #endregion
        #region Public Properties
        public ObservableCollection<SensorMenu> SensorMenuItems
        {
            get => _sensorMenuItems;
            set
            {
                // Compares references. A new collection instance notifies the view, while adding
                // to or removing from the same instance relies on ObservableCollection's own
                // change events.
                if (_sensorMenuItems != value)
                {
                    _sensorMenuItems = value;
                    RaisePropertyChanged(nameof(SensorMenuItems));
                }
            }
        }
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
        public string ParameterName
        {
            get => _parameterName;
            set
            {
                if (_parameterName != value)
                {
                    _parameterName = value;
                    RaisePropertyChanged(nameof(ParameterName));
                }
            }
        }
        public string SensorNumber
        {
            get => _sensorNumber;
            set
            {
                if (_sensorNumber != value)
                {
                    _sensorNumber = value;
                    RaisePropertyChanged(nameof(SensorNumber));
                }
            }
        }
        public string SensorSerialNumber
        {
            get => _sensorSerialNumber;
            set
            {
                if (_sensorSerialNumber != value)
                {
                    _sensorSerialNumber = value;
                    RaisePropertyChanged(nameof(SensorSerialNumber));
                }
            }
        }
        public string ControllerName
        {
            get => _controllerName;
            set
            {
                if (_controllerName != value)
                {
                    _controllerName = value;
                    RaisePropertyChanged(nameof(ControllerName));
                }
            }
        }
        public string ProcessName
        {
            get => _processName;
            set
            {
                if (_processName != value)
                {
                    _processName = value;
                    RaisePropertyChanged(nameof(ProcessName));
                }
            }
        }

        public string MainValue
        {
            get => _mainValue;
            set
            {
                if (_mainValue != value)
                {
                    _mainValue = value;
                    RaisePropertyChanged(nameof(MainValue));
                }
            }
        }
        public string MainValueUoM
        {
            get => _mainValueUoM;
            set
            {
                if (_mainValueUoM != value)
                {
                    _mainValueUoM = value;
                    RaisePropertyChanged(nameof(MainValueUoM));
                }
            }
        }
        public string SubValue
        {
            get => _subValue;
            set
            {
                if (_subValue != value)
                {
                    _subValue = value;
                    RaisePropertyChanged(nameof(SubValue));
                }
            }
        }
        public string SubValueUoM
        {
            get => _subValueUoM;
            set
            {
                if (_subValueUoM != value)
                {
                    _subValueUoM = value;
                    RaisePropertyChanged(nameof(SubValueUoM));
                }
            }
        }

        public string LastMaintenanceDate
        {
            get => _lastMaintenanceDate;
            set
            {
                if (_lastMaintenanceDate != value)
                {
                    _lastMaintenanceDate = value;
                    RaisePropertyChanged(nameof(LastMaintenanceDate));
                }
            }
        }
        #endregion

        /// <summary>
        /// Loading happens only here, once per instance. OnNavigatedTo loads nothing, so nothing in
        /// this class reloads the header or the maintenance date on a later navigation to the same
        /// instance.
        /// </summary>
        public SensorMenuPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;
            SensorMenuTappedCommand = new DelegateCommand<SensorMenu>(SensorMenuTappedCommandExecute);
            GenerateSensorMenuItems();
            // Runs synchronously and fills the header from the cached live value before the
            // maintenance request starts.
            BindLiveDataValues();
            // Async void and not awaited, so the constructor returns before the reply arrives.
            // LastMaintenanceDate is set later and reaches the view through PropertyChanged, and
            // the loader stays up until the request ends.
            BindLastMaintanceDate();
        }
        #region Private Functions

        /// <summary>
        /// Replaces the whole list through the SensorMenuItems setter, so the view gets one
        /// notification.
        /// </summary>
        private void GenerateSensorMenuItems()
        {
            SensorMenuItems = new SensorMenuItems().GetMenuItemsforSensorMenuPage();
           
        }
        /// <summary>
        /// A null menu item throws inside the try, and the empty catch swallows it. An icon that
        /// matches no case does nothing.
        /// </summary>
        private void SensorMenuTappedCommandExecute(SensorMenu menuItem)
        {
            try
            {
                // The item is told by its icon, which GetMenuItemsforSensorMenuPage sets once per
                // item and no language changes; the Title is translated text.
                switch (menuItem.Icon)
                {
                    case "icon_graph_dark_blue":
                        // NavigateToSensorMenuItemPage is async void, so the surrounding try/catch
                        // never sees an exception from the navigation call. Such exceptions are
                        // raised on the synchronization context instead.
                        NavigateToSensorMenuItemPage("HistoricalDataPage");
                        break;
                    case "icon_alert_dark_blue":
                        NavigateToSensorMenuItemPage("SensorSubMenuPage");
                        break;

                    case "icon_logbook_dark_blue":
                        NavigateToSensorMenuItemPage("LogBookListPage");
                        break;

                    case "icon_sensor_setting_dark_blue":
                        NavigateToSensorMenuItemPage("SensorSettingsPage");
                        break;
                    // The share and FAQ entries do not navigate. They show the snackbar text from
                    // ShowSnackBarMessage instead.
                    case "icon_share_dark_blue":
                        ShowSnackBarMessage();
                        break;

                    case "icon_calibration_dark_blue":
                        NavigateToSensorMenuItemPage("LabValueListPage");
                        break;

                    case "icon_faq_dark_blue":
                        ShowSnackBarMessage();
                        break;
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// The caller does not await this, so the tap handler returns as soon as NavigateAsync
        /// starts. The page name is a relative Prism URI, so the target is pushed onto the current
        /// navigation stack.
        /// </summary>
        async void NavigateToSensorMenuItemPage(string pageName)
        {
            await _navigationService.NavigateAsync(pageName);           
        }
        private void ShowSnackBarMessage()
        {
            // The message key is read from the dashboard module's resources, not from the sensor
            // module used for the menu titles.
            GlobalUtils.Instance.ShowSnackBarMessage(GlobalUtils.Instance.TranslateKeyText("Misc.FeatureNotImplementedText", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), 2);
        }

        /// <summary>
        /// Public and async void, and started by the constructor without an await. The empty catch
        /// swallows errors and the finally stops the loader, so after a failure LastMaintenanceDate
        /// keeps its previous value.
        /// </summary>
        public async void BindLastMaintanceDate()
        {
           
            try
            {
                LoaderPageHandler.Instance.StartLoader("", null, "");
                // The IoT id goes to the API as it is, even when it is null. A null newliveValue
                // throws here and is swallowed below.
                string iotId = StorageContainer.Instance.newliveValue.SensorEquipmentIotId;
                MaintenanceResponse maintenance = await APIController.Instance.GetLastMaintenanceDataAsync(iotId);
                // A null response, a response without data and a MinValue timestamp all show the
                // same no-last-maintenance text.
                if(maintenance?.Data != null)
                {
                    // Only the date part is compared, so any time on DateTime.MinValue's day
                    // counts as no maintenance. That includes a default, unset timestamp.
                    if(maintenance.Data.LogTimestamp.Date == DateTime.MinValue)
                    {
                        LastMaintenanceDate = GlobalUtils.Instance.TranslateKeyText("Misc.NoLastMaintenance", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE);
                    }
                    else
                    {
                        // Converts to the device's time zone before formatting, so the shown day
                        // can differ from the stored one. For example, 23:30 UTC shown in a zone
                        // one hour or more ahead of UTC falls on the next day.
                        DateTimeOffset timeInLocalTimeZone = maintenance.Data.LogTimestamp.ToLocalTime();
                        // The dd-MMM-yyyy format gives a two-digit day, the current culture's
                        // month abbreviation and a four-digit year, joined by hyphens.
                        LastMaintenanceDate = timeInLocalTimeZone.ToString("dd-MMM-yyyy");
                    }                    
                }
                else
                {
                    LastMaintenanceDate = GlobalUtils.Instance.TranslateKeyText("Misc.NoLastMaintenance", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE);
                }
               
            }
            catch (Exception ex)
            {
                
            }
            finally
            {
                // Runs on success, after a swallowed exception, and after the early throw on a
                // null newliveValue, so the loader started above is stopped on every path.
                LoaderPageHandler.Instance.StopLoader();
            }

        }

        /// <summary>
        /// Copies the header fields from the live reading cached in StorageContainer. When that
        /// reading is null nothing is set, and every field keeps its value, which on a new instance
        /// is null.
        /// </summary>
        private void BindLiveDataValues()
        {
            LiveDashboardUIBindingModel data = StorageContainer.Instance.newliveValue;
            if (data != null)
            {
                FacilityName = StorageContainer.Instance.selectedPlantName;
                // The selected sensor name only decides which source to show. If it is non-empty,
                // the live reading's SensorName is shown; if it is null or empty, the serial
                // number is shown, so a serial of 1234 displays as 1234.
                if (!string.IsNullOrEmpty(StorageContainer.Instance.selectedSensorName))
                {
                    SensorName = data.SensorName;
                }
                else
                {
                    SensorName = data.SensorSerialNumber;
                }
                ParameterName = data.ParameterName;
                // SensorNumber takes SensorSerialId, while SensorSerialNumber takes
                // SensorSerialNumber. These are two separate fields of the live reading.
                SensorNumber = data.SensorSerialId;
                SensorSerialNumber = data.SensorSerialNumber;
                ControllerName = data.ControllerName;
                MainValue = data.MainValue;
                MainValueUoM = data.MainValueUoM;
                SubValue = data.SubValue;
                SubValueUoM = data.SubValueUoM;
            }
        }


        #endregion
        #region Overriden Functions

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
        }
        /// <summary>
        /// Does not call base.OnNavigatedTo, so VMBase's own OnNavigatedTo logic does not run for
        /// this page.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
        }

        #endregion
    }
}
