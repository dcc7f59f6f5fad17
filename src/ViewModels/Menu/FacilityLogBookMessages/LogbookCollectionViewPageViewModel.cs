/*
 * Builds a localized logbook list for the selected plant by paging backwards through time one week
 * at a time. DateTimeStartDate and DateTimeEndDate hold the current window.
 * GetAllLogBookFromBackend requests that window in epoch milliseconds and skips back over empty
 * weeks, then on the main thread hands the results to FetchLogBookDetailsFromResourceFileAsync.
 * That method appends display models to LogBookUIList and moves the window one more week back for
 * the next load. LoadMoreCommand asks for the next older week while IsConverting and
 * IsMakingAPICall are both false, and no window starting 60 or more days back is requested.
 */
using BralaRa.Common.Core;
using BralaRa.Common.SharedResources;
using BralaRa.Common.Utilities;
using BralaRa.Model;
using BralaRa.Services;
using IdentityModel;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace BralaRa.ViewModels.Menu.FacilityLogBookMessages
{
    /// <summary>
    /// LogbookCollectionViewPageViewModel
    /// </summary>
    public class LogbookCollectionViewPageViewModel : VMBase
    {

        #region --Private variables--

        INavigationService _navigationService;
        /// <summary>
        /// Creation time of the selected plant, copied from shared storage in SetStartandEndDates.
        /// </summary>
        public DateTimeOffset PlantCreatedOn;
        private ObservableCollection<EachLogbook> _allLogBookList;
        /// <summary>
        /// Display list bound by the page; entries build up across weekly loads and are cleared
        /// only by a refresh.
        /// </summary>
        private ObservableCollection<LogBookUIBindingModel> _logBookUIList;
        /// <summary>
        /// A separate collection holding the same entries, rebuilt from LogBookUIList after every
        /// entry is added.
        /// </summary>
        private ObservableCollection<LogBookUIBindingModel> _copyOfLogbookUIList;
        bool _isRefreshing;
        string _facilityName;
        string _pageTitle;
        string _dateRangeInfoMessage;
        /// <summary>
        /// The current query window. After each processed week both ends move seven days back, so
        /// the next window ends where the last one started.
        /// </summary>
        DateTime _dateTimeStartDate;
        DateTime _dateTimeEndDate;
        /// <summary>
        /// True from the moment results are queued for conversion until the conversion finishes;
        /// while it is true, ExecuteLoadMoreCommand does nothing.
        /// </summary>
        bool _isConverting;
        /// <summary>
        /// True only while the backend request is awaited; it is also checked by
        /// ExecuteLoadMoreCommand.
        /// </summary>
        bool _isMakingAPICall;
        private ICommand _refreshCommand;
        private ICommand _loadMoreCommand;
        #endregion--Private variables--

        #region--Public properties--

        /// <summary>
        /// Select Logbook Command
        /// </summary>
        public DelegateCommand<LogBookUIBindingModel> SelectlogBookTappedCommand { get; }

        /// <summary>
        /// All LogBook List
        /// </summary>
        public ObservableCollection<EachLogbook> AllLogBookList
        {
            get
            {
                return _allLogBookList;
            }
            set
            {
                if (_allLogBookList != value)
                {
                    _allLogBookList = value;
                    RaisePropertyChanged(nameof(AllLogBookList));
                }
            }
        }

        /// <summary>
        /// LogBookList 
        /// </summary>
        public ObservableCollection<LogBookUIBindingModel> LogBookUIList
        {
            get
            {
                return _logBookUIList;
            }
            set
            {
                if (_logBookUIList != value)
                {
                    _logBookUIList = value;
                    RaisePropertyChanged(nameof(LogBookUIList));
                }
            }
        }
        /// <summary>
        /// copy Of Logbook UI List 
        /// </summary>
        public ObservableCollection<LogBookUIBindingModel> CopyOfLogbookUIList
        {
            get
            {
                return _copyOfLogbookUIList;
            }
            set
            {
                if (_copyOfLogbookUIList != value)
                {
                    _copyOfLogbookUIList = value;
                    RaisePropertyChanged(nameof(CopyOfLogbookUIList));
                }
            }
        }

        /// <summary>
        /// Is Refreshing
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
        /// Logs to be shown for date range text
        /// </summary>
        public string DateRangeInfoMessage
        {
            get
            {
                return _dateRangeInfoMessage;
            }
            set
            {
                if (_dateRangeInfoMessage != value)
                {
                    _dateRangeInfoMessage = value;
                    RaisePropertyChanged(nameof(DateRangeInfoMessage));
                }
            }
        }

        /// <summary>
        /// Date Time Start Date
        /// </summary>
        public DateTime DateTimeStartDate
        {
            get
            {
                return _dateTimeStartDate;
            }
            set
            {
                if (_dateTimeStartDate != value)
                {
                    _dateTimeStartDate = value;
                    RaisePropertyChanged(nameof(DateTimeStartDate));
                }
            }
        }
        /// <summary>
        /// Date Time End Date
        /// </summary>
        public DateTime DateTimeEndDate
        {
            get
            {
                return _dateTimeEndDate;
            }
            set
            {
                if (_dateTimeEndDate != value)
                {
                    _dateTimeEndDate = value;
                    RaisePropertyChanged(nameof(DateTimeEndDate));
                }
            }
        }

        /// <summary>
        /// Is Converting
        /// </summary>
        public bool IsConverting
        {
            get
            {
                return _isConverting;
            }
            set
            {
                _isConverting = value;
                RaisePropertyChanged(nameof(IsConverting));
            }
        }

        public bool IsMakingAPICall
        {
            get
            {
                return _isMakingAPICall;
            }
            set
            {
                _isMakingAPICall = value;
                RaisePropertyChanged(nameof(IsMakingAPICall));
            }
        }

        /// <summary>
        /// Refresh command
        /// </summary>
        public ICommand RefreshCommand
        {
            get
            {
                return _refreshCommand ?? (_refreshCommand = new Command(() =>
                {
                    ExecuteRefreshCommand();
                }));
            }
        }


        /// <summary>
        /// Created on first read like RefreshCommand; each execution is filtered by the guards in
        /// ExecuteLoadMoreCommand.
        /// </summary>
        public ICommand LoadMoreCommand
        {
            get
            {
                return _loadMoreCommand ?? (_loadMoreCommand = new Command(() =>
                {
                    ExecuteLoadMoreCommand();
                }));
            }
        }

        #endregion--Public properties--

        #region--Constructor --

        /// <summary>
        /// Logbook collectionview page view model
        /// </summary>
        /// <param name="navigationService"></param>
        public LogbookCollectionViewPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;
            SelectlogBookTappedCommand = new DelegateCommand<LogBookUIBindingModel>(OnSelectlogBookTappedCommandExcecute);
            // The window must exist before the first fetch, because GetAllLogBookFromBackend reads
            // both dates immediately.
            SetStartandEndDates();
            // Created before the fetch starts, because the conversion step adds to this collection
            // and the 60-day branch reads its Count.
            LogBookUIList = new ObservableCollection<LogBookUIBindingModel>();
            // Task.Run starts the first fetch on a thread-pool thread and is not awaited, so the
            // constructor returns at once; list changes are sent back to the main thread inside
            // the fetch.
            Task.Run(async () =>
            {
                await GetAllLogBookFromBackend();
            });
            
        }

        /// <summary>
        /// call to particular page after item tapped
        /// </summary>
        /// <param name="selectedlogbook"></param>
        private void OnSelectlogBookTappedCommandExcecute(LogBookUIBindingModel selectedlogbook)
        {
            // tempValue is set first because the detail page reads it on arrival; the navigation
            // task is discarded, so this handler returns without waiting for it.
            StorageContainer.Instance.tempValue = selectedlogbook;
            _ = _navigationService.NavigateAsync("FacilityLogBookMessageDetailPage");
        }

        /// <summary>
        /// Execute Refresh command
        /// </summary>
        private async void ExecuteRefreshCommand()
        {
            IsRefreshing = true;
            // New empty collections replace the old ones, so entries from before the refresh are
            // dropped and the next conversion appends to the new list.
            LogBookUIList = new ObservableCollection<LogBookUIBindingModel>();
            CopyOfLogbookUIList = new ObservableCollection<LogBookUIBindingModel>();
            DateTimeEndDate = DateTime.Now;
            // The window goes back to the seven days ending now, the same starting point the
            // constructor uses.
            DateTimeStartDate = DateTimeEndDate.AddDays(-7);
            // IsRefreshing is cleared before the fetch rather than after it, and the loader that
            // starts inside the fetch covers the request.
            IsRefreshing = false;
            await GetAllLogBookFromBackend();
        }

        private void SetStartandEndDates()
        {
            try
            {
                PlantCreatedOn = StorageContainer.Instance.selectedPlantCreatedOn;
                DateTimeEndDate = DateTime.Now;
                // With the end set to now, the first window covers exactly seven days, including
                // the current time of day.
                DateTimeStartDate = DateTimeEndDate.AddDays(-7);
            }
            catch (System.Exception err)
            {
                RaiseException(err.Message);
            }
        }
        /// <summary>
        /// Execute Load More Command
        /// </summary>
        private async void ExecuteLoadMoreCommand()
        {          
            // Calls that arrive while a request or a conversion is marked as running are ignored.
            if (!IsConverting && !IsMakingAPICall)
            {
                // This repeats the 60-day check from GetAllLogBookFromBackend, so no loader is
                // started once the window is already too old.
                if ((DateTime.Today - DateTimeStartDate).Days < 60)
                {
                    LoaderPageHandler.Instance.StartLoader(GlobalUtils.Instance.TranslateKeyText("Misc.Loader.LoadingText", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
                    await GetAllLogBookFromBackend();
                }
            }            
        }

        /// <summary>
        /// Get All LogBook From Backend
        /// </summary>
        /// <returns></returns>
        private async Task GetAllLogBookFromBackend()
        {
            try
            {
                // Days counts whole days from today's midnight back to the window start. At 10:00
                // the first window gives 6, then 13, 20 and so on up to 55, so eight weeks are
                // requested and the ninth, at 62, ends the paging.
                if ((DateTime.Today - DateTimeStartDate).Days < 60)
                {
                    // ToEpochTime from IdentityModel gives seconds since 1970; multiplying by 1000
                    // gives the milliseconds that the request takes as text.
                    long endTime = (DateTimeEndDate.ToEpochTime()) * 1000;
                    long startTime = (DateTimeStartDate.ToEpochTime()) * 1000;
                    string plantId = await SecureStorage.GetAsync("Plantid");
                    // Without a stored plant id, nothing is requested and the window does not
                    // move.
                    if (!string.IsNullOrEmpty(plantId))
                    {
                        LoaderPageHandler.Instance.StartLoader(GlobalUtils.Instance.TranslateKeyText("Misc.Loader.LoadingText", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
                        // Marks the request as running for the load-more guard, and is reset as
                        // soon as the response has been wrapped.
                        IsMakingAPICall = true;
                        // A null API result makes the List constructor throw
                        // ArgumentNullException, which the catch below handles.
                        List<EachLogbook> allLogbook = new List<EachLogbook>(await APIController.Instance.GetAllFaclitiyLogBookAsync(plantId, startTime.ToString(), endTime.ToString()));
                        AllLogBookList = new ObservableCollection<EachLogbook>(allLogbook);
                        IsMakingAPICall = false;

                        if (AllLogBookList != null && AllLogBookList.Count > 0)
                        {
                            // The conversion edits the bound list, so it is queued on the main
                            // thread, because this method may be running on the constructor's
                            // thread-pool thread. The call returns before the conversion has run.
                            Device.BeginInvokeOnMainThread(() =>

                            {
                                LoaderPageHandler.Instance.StartLoader(GlobalUtils.Instance.TranslateKeyText("Misc.Loader.LoadingText", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
                                // Set before converting so that load-more requests from the view
                                // are ignored until the new entries are in place.
                                IsConverting = true;
                                FetchLogBookDetailsFromResourceFileAsync(AllLogBookList);
                            });
                        }
                        else
                        {
                            // For an empty week the window moves one week back and the next week
                            // is tried at once. Empty weeks are skipped this way until entries are
                            // found or the 60-day limit stops the chain, where a plant with no
                            // entries at all gets the "not available" alert.
                            AllLogBookList = new ObservableCollection<EachLogbook>();
                            DateTimeEndDate = DateTimeStartDate;
                            DateTimeStartDate = DateTimeStartDate.AddDays(-7);
                            await GetAllLogBookFromBackend();
                        }
                    }
                }
                else if (LogBookUIList.Count == 0)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await DisplayAlert(GlobalUtils.Instance.TranslateKeyText("facilityLogBook.Label.LogbookNotAvailableText", GlobalVariables.LanguageResourceIds.MENUMODULE),
                            GlobalUtils.Instance.TranslateKeyText("facilityLogBook.Label.NoLogbookMessagesforPlant", GlobalVariables.LanguageResourceIds.MENUMODULE),
                            GlobalUtils.Instance.TranslateKeyText("Misc.Ok", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
                    });
                }
            }
            catch (System.Exception err)
            {
                // A failed request is no longer running, so later load-more requests are let
                // through again.
                IsMakingAPICall = false;
                // The loader is stopped here as well as in finally, so a failure closes it even if
                // the flag check below were to skip it.
                LoaderPageHandler.Instance.StopLoader();
                RaiseException(err.Message);
            }
            finally
            {
                if(!IsMakingAPICall)
                {
                    // Skipped only while IsMakingAPICall is still true; both the success path and
                    // the catch reset it before this point.
                    LoaderPageHandler.Instance.StopLoader();
                }
            }
        }

        /// <summary>
        /// Fetch LogBook Details From Resource File Async
        /// </summary>
        /// <param name="allLogBookList"></param>
        private void FetchLogBookDetailsFromResourceFileAsync(ObservableCollection<EachLogbook> allLogBookList)
        {
            try
            {
                LoaderPageHandler.Instance.StartLoader(GlobalUtils.Instance.TranslateKeyText("Misc.Loader.LoadingText", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
                foreach (EachLogbook eachLogbook in allLogBookList)
                {
                    // Same five-character key rule as on the alerts page; an error code shorter
                    // than five characters throws and ends this conversion in the catch below.
                    string logCode = eachLogbook.ErrorCode.Substring(0, 5);
                    string description = string.Empty;
                    string descriptionfromFile = GlobalUtils.Instance.TranslateKeyDescriptionForLogbook(logCode + ".description", GlobalVariables.LanguageResourceIds.LOGBOOKCODES);
                    if (!string.IsNullOrEmpty(descriptionfromFile))
                    {
                        // Lines are joined as on the alerts page, except the trailing newline is
                        // kept here: the lines a and b give a, newline, b, newline.
                        List<string> descList = JsonConvert.DeserializeObject<List<string>>(descriptionfromFile);

                        if (descList != null && descList.Count > 0 && descList[0] != "")
                        {
                            foreach (string item in descList)
                            {
                                description += item + "\n";
                            }
                        }
                    }

                    // EpochTime is taken as milliseconds after the UTC epoch and shown in the
                    // device's local time.
                    var start = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    string logbookTypeWithErrorCode = string.Empty;
                    string equipmentDetails = string.Empty;
                    // A null or empty controller name becomes empty text, so the combined summary
                    // below then starts with a comma.
                    string ctrlSensorErrCode = string.IsNullOrEmpty(eachLogbook.ControllerName) ? string.Empty : eachLogbook.ControllerName;
                    // Take ControllerName C1 and ErrorCode E0001. A system entry gives C1, SYS -
                    // E0001. An entry with sensor S2 and model M3 gives C1, S2 - E0001, M3. Any
                    // other entry gives C1, E0001. The check lowercases Type first, so System also
                    // matches.
                    if (eachLogbook.Type.ToLower() == "system")
                    {
                        logbookTypeWithErrorCode = "SYS - " + eachLogbook.ErrorCode;
                        ctrlSensorErrCode = ctrlSensorErrCode + ", " + logbookTypeWithErrorCode;
                    }
                    else if (eachLogbook.SensorId != null && eachLogbook.EquipmentModel != null)
                    {
                        logbookTypeWithErrorCode = eachLogbook.SensorId + " - " + eachLogbook.ErrorCode;
                        equipmentDetails = eachLogbook.EquipmentModel;
                        ctrlSensorErrCode = ctrlSensorErrCode + ", " + logbookTypeWithErrorCode + ", " + equipmentDetails;
                    }
                    else
                    {
                        logbookTypeWithErrorCode = eachLogbook.ErrorCode;
                        ctrlSensorErrCode = ctrlSensorErrCode + ", " + logbookTypeWithErrorCode;
                    }

                    // Added straight into the bound collection, so this has to run on the main
                    // thread, which the caller arranges.
                    LogBookUIList.Add(new LogBookUIBindingModel
                    {
                        LogBookId = eachLogbook.LogbookId,
                        LogBookTitle = GlobalUtils.Instance.TranslateKeyTitleForLogbook(logCode + ".title", GlobalVariables.LanguageResourceIds.LOGBOOKCODES),
                        LogBookDescription = description,
                        LogBookDateTime = start.AddMilliseconds(eachLogbook.EpochTime).ToLocalTime().ToString("dd-MMM-yyyy hh:mm tt"),
                        ControllerName = eachLogbook.ControllerName,
                        LogbookTypeWithErrorCode = logbookTypeWithErrorCode,
                        SensorDetails = equipmentDetails,
                        ControllerSensorLogbookEquipmentDetails = ctrlSensorErrCode
                    });
                    // After every added entry the list is passed through Distinct, which uses the
                    // model's own equality, then sorted by LogBookId from highest to lowest and
                    // replaced as a new collection. The copy is rebuilt from the result.
                    LogBookUIList = new ObservableCollection<LogBookUIBindingModel>(LogBookUIList.Distinct().OrderByDescending(x => x.LogBookId));
                    CopyOfLogbookUIList = new ObservableCollection<LogBookUIBindingModel>(LogBookUIList);
                }
                // After the whole week is converted, the window steps one week back, so the next
                // load-more asks for the preceding seven days.
                DateTimeEndDate = DateTimeStartDate;
                DateTimeStartDate = DateTimeStartDate.AddDays(-7);
                // Clearing the flag reopens ExecuteLoadMoreCommand, and it must happen before the
                // iOS call below, or that call would be ignored.
                IsConverting = false;
                // On iOS, a list of ten or fewer entries triggers a request for the next older
                // week at once. ExecuteLoadMoreCommand is async void and not awaited, so this
                // method carries on after that call's first await.
                if (DeviceInfo.Platform == DevicePlatform.iOS && LogBookUIList.Count <= 10)
                {
                    ExecuteLoadMoreCommand();
                }
            }
            catch (System.Exception err)
            {
                LoaderPageHandler.Instance.StopLoader();
                // IsConverting keeps its true value when an exception stops the loop early, since
                // the reset above is skipped.
                RaiseException(err.Message);
            }
            finally
            {
                // On success IsConverting is false here, so the loader is stopped; on failure the
                // catch has already stopped it.
                if(!IsConverting)
                {
                    LoaderPageHandler.Instance.StopLoader();
                }
            }
        }
        /// <summary>
        /// BindNavigationBarItems
        /// </summary>
        private void BindNavigationBarItems()
        { 
            PageTitle = GlobalUtils.Instance.TranslateKeyText("facilityLogBook.PageTitle.AllLogBook", GlobalVariables.LanguageResourceIds.MENUMODULE);
            // Reads the shared plant name that the alert pages also use for their headers.
            FacilityName = StorageContainer.Instance.selectedPlantName;
        }


        /// <summary>
        /// Header texts are refreshed on every arrival at the page, while logbook data loads only
        /// from the constructor, refresh and load-more.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            BindNavigationBarItems();
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            // Only passes on to VMBase; the lists, flags and window remain on this instance.
            base.OnNavigatedFrom(parameters);
        }
        #endregion--Constructor --
    }
}
