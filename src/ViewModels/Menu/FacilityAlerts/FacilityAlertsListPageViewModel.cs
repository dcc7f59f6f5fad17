/*
 * Loads the selected plant's alerts from the backend and turns each one into a display model for a
 * list page. The constructor queues GetAlertsListAsync on the main thread. That method reads the
 * plant id from secure storage, fetches raw FacilityLevelEachAlert records into AllAlertsList, and
 * passes them to FetchAlertDetailsFromResourceFileAsync. That method looks up a localized title
 * and description from the first five characters of each error code, formats the epoch timestamp,
 * and replaces AlertsUIBindingList in one step. Tapping an item stores it in
 * StorageContainer.Instance.tempValue for the detail page.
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

namespace BralaRa.ViewModels.Menu.FacilityAlerts
{
    /// <summary>
    /// FacilityAlertsListPageViewModel
    /// </summary>
    /// <seealso cref="BralaRa.ViewModels.VMBase" />
    public class FacilityAlertsListPageViewModel : VMBase
    {

        #region --Private variables--

        /// <summary>
        /// Kept so that the tap handler can still navigate after the constructor has returned.
        /// </summary>
        INavigationService _navigationService;
        /// <summary>
        /// Raw alerts from the most recent successful fetch; the display list is built from this
        /// collection.
        /// </summary>
        private ObservableCollection<FacilityLevelEachAlert> _allAlertList;
        /// <summary>
        /// Display models bound by the page; on each successful load the whole collection is
        /// replaced rather than edited in place.
        /// </summary>
        private ObservableCollection<AlertsUIBindingModel>  _alertsUIBindingList;
        bool _isRefreshing;
        string _facilityName;
        string _pageTitle;
        private ICommand _refreshCommand;
        #endregion--Private variables--

        #region--Public properties--

        /// <summary>
        /// Select FacilityLevel AlertCommand
        /// </summary>
        public DelegateCommand<AlertsUIBindingModel> SelectFacilityAlertTappedCommand { get; }

        /// <summary>
        /// All AlertList
        /// </summary>
        public ObservableCollection<FacilityLevelEachAlert> AllAlertsList
        {
            get
            {
                return _allAlertList;
            }
            set
            {
                // Unlike most setters here, this one raises PropertyChanged even when the same
                // collection is assigned again.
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
                _isRefreshing = value;
                RaisePropertyChanged(nameof(IsRefreshing));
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
                if(_facilityName != value)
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
                // The command is created on the first read and the same instance is returned
                // afterwards, so the view binds to a single object.
                return _refreshCommand ?? (_refreshCommand = new Command(() =>
                {
                    ExecuteRefreshCommand();
                }));
            }
        }
        #endregion--Public properties--

        #region--Constructor --

        /// <summary>
        /// Facility Alert List view page view model
        /// </summary>
        /// <param name="navigationService"></param>
        public FacilityAlertsListPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;
            // The tapped AlertsUIBindingModel arrives as the command parameter and is handed on to
            // the detail page.
            SelectFacilityAlertTappedCommand = new DelegateCommand<AlertsUIBindingModel>(OnSelectFacilityAlertTappedCommandExcecute);
            // The alert list is fetched on the main thread, where the loader and the bound list
            // are updated, and not awaited, so the constructor returns before any data arrives.
            Device.BeginInvokeOnMainThread(async () =>
            {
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
                // The plant id is read from secure storage under the key Plantid. When it is
                // missing or empty, nothing is fetched, both lists stay as they were, and the
                // finally block still stops the loader.
                string plantId = await SecureStorage.GetAsync("Plantid");

                if (!string.IsNullOrEmpty(plantId))
                {
                    List<FacilityLevelEachAlert> allAlerts = await APIController.Instance.GetAllAlertsMenuPageAsync(plantId);
                    // Wrapping a null API result throws ArgumentNullException from the collection
                    // constructor, and the catch below turns that into an error message.
                    AllAlertsList = new ObservableCollection<FacilityLevelEachAlert>(allAlerts);
                    if (AllAlertsList != null && AllAlertsList.Count > 0)
                    {
                        // This is called without await because the method is synchronous despite
                        // its name, so the display list is finished before the finally block below
                        // stops the loader.
                        FetchAlertDetailsFromResourceFileAsync(AllAlertsList);
                    }                    
                }
            }
            catch (Exception err)
            {
                // A failure in storage, the request or list building only raises the message;
                // AlertsUIBindingList keeps its previous contents because it is replaced only at
                // the very end of the conversion.
                RaiseException(err.Message);
            }
            finally
            {
                // Runs on success, on failure and on the early exit when there is no plant id, so
                // the loader is always closed.
                LoaderPageHandler.Instance.StopLoader();
            }
        }

        /// <summary>
        /// FetchAlertDetailsFromResourceFileAsync
        /// </summary>
        /// <param name="allAlertsList"></param>
        private void FetchAlertDetailsFromResourceFileAsync(ObservableCollection<FacilityLevelEachAlert> allAlertsList)
        {
            try
            {
                LoaderPageHandler.Instance.StartLoader(GlobalUtils.Instance.TranslateKeyText("Misc.Loader.LoadingText", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
                // Items are collected in a plain list and wrapped once at the end, so the page
                // gets one replace notification and never sees a half-built list.
                List<AlertsUIBindingModel> alertsList = new List<AlertsUIBindingModel>();
               
                foreach (FacilityLevelEachAlert eachAlert in allAlertsList)
                {
                    // The resource key uses only the first five characters of ErrorCode, so
                    // ABCDE123 gives ABCDE.title and ABCDE.description. A code shorter than five
                    // characters throws ArgumentOutOfRangeException, which ends the whole
                    // conversion in the catch below.
                    string alertCode = eachAlert.ErrorCode.Substring(0, 5);
                    string description = string.Empty;
                    string descriptionfromFile = GlobalUtils.Instance.TranslateKeyDescriptionForLogbook(alertCode + ".description", GlobalVariables.LanguageResourceIds.LOGBOOKCODES);
                    if (!string.IsNullOrEmpty(descriptionfromFile))
                    {
                        // The description resource is a JSON array of lines. For example, first
                        // and second become first, a newline, then second, once the trailing
                        // newline is trimmed. When the first element is empty, the description
                        // stays empty even if later elements have text.
                        List<string> descList = JsonConvert.DeserializeObject<List<string>>(descriptionfromFile);

                        if (descList != null && descList.Count > 0 && descList[0] != "")
                        {
                            foreach (string item in descList)
                            {
                                description += item + "\n";
                            }
                            description = description.TrimEnd('\n');
                        }
                    }

                    // EpochTime is added as milliseconds to the UTC epoch. For example, 3600000
                    // gives 01-Jan-1970 01:00 AM UTC, which ToLocalTime then shifts into the
                    // device's time zone before formatting.
                    var start = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    
                    // SensorDetails joins the sensor id and the model with a spaced dash, and a
                    // null part becomes empty text. Priority stays null when the alert has none.
                    alertsList.Add(new AlertsUIBindingModel
                    {
                        AlertId = eachAlert.LogbookId,
                        AlertTitle = GlobalUtils.Instance.TranslateKeyTitleForLogbook(alertCode + ".title", GlobalVariables.LanguageResourceIds.LOGBOOKCODES),
                        AlertDescription = description,
                        AlertDateTime = start.AddMilliseconds(eachAlert.EpochTime).ToLocalTime().ToString("dd-MMM-yyyy hh:mm tt"),
                        ControllerName = eachAlert.ControllerName,
                        SensorDetails = eachAlert.SensorId + " - " + eachAlert.EquipmentModel,
                        Priority = eachAlert.Priority?.ToString()
                    });                   
                }
                AlertsUIBindingList = new ObservableCollection<AlertsUIBindingModel>(alertsList);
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
        /// Execute Refresh command
        /// </summary>
        private async void ExecuteRefreshCommand()
        {
            IsRefreshing = true;
            await GetAlertsListAsync();
            // GetAlertsListAsync catches its own exceptions, so this line is reached and the
            // refresh state ends even after a failed fetch.
            IsRefreshing = false;
        }

        /// <summary>
        /// Alert Item Tapped Navigate to alert detail page
        /// </summary>
        /// <param name="selectedAlert"></param>
        private async void OnSelectFacilityAlertTappedCommandExcecute(AlertsUIBindingModel  selectedAlert)
        {
            // This must be set before navigating, because the detail page's OnNavigatedTo reads
            // tempValue as an AlertsUIBindingModel.
            StorageContainer.Instance.tempValue = selectedAlert;
            await _navigationService.NavigateAsync("FacilityAlertDetailPage");
        }
        #endregion--Constructor --

        #region--Overrides--

        /// <summary>
        /// Header texts are set on every arrival at the page, while the alert data loads only from
        /// the constructor or on refresh.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            BindNavigationBarItems();
        }

        /// <summary>
        /// BindNavigationBarItems
        /// </summary>
        private void BindNavigationBarItems()
        {
            FacilityName = StorageContainer.Instance.selectedPlantName;
            // The title comes from the menu module's language resources, while the loader text in
            // this class uses the dashboard module's resources.
            PageTitle = GlobalUtils.Instance.TranslateKeyText("facilityAlerts.PageTitle.AllAlerts", GlobalVariables.LanguageResourceIds.MENUMODULE);
        }
        #endregion--Overrides--
    }
}
