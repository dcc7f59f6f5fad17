/*
 * Lists logbook messages for the selected sensor. They are fetched from the backend one seven-day
 * window at a time, and the window steps back until entries are found or its start is 60 or more
 * days before today. DateTimeStartDate and DateTimeEndDate act as a shared cursor: the constructor
 * and refresh set it to the last seven days, and each finished conversion or empty result moves it
 * back one week. Load-more fetches the next older window. Fetched EachLogbook items are turned on
 * the main thread into LogBookUIBindingModel rows with translated titles and descriptions.
 * IsMakingAPICall and IsConverting block load-more while a fetch or conversion is in progress.
 */
using BralaRa.Common.Core;
using BralaRa.Common.SharedResources;
using BralaRa.Common.Utilities;
using BralaRa.Model;
using BralaRa.Services;
using BralaRa.Views;
using IdentityModel;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static BralaRa.Common.Core.GlobalVariables;

namespace BralaRa.ViewModels.SensorDetails.LogBookData
{
    /// <summary>
    /// Represents LogBook ViewModel
    /// </summary>
    public class LogBookListPageViewModel : VMBase
    {
        #region Constructors

        /// <summary>
        /// Prism navigation service from the constructor, which is also passed to the base class.
        /// </summary>
        private INavigationService _navigationService;

        private string _sensorName;
        private string _facilityName;
        private string _pageTitle;
        /// <summary>
        /// Public field set in SetStartandEndDates from the selected plant's creation time held in
        /// StorageContainer.
        /// </summary>
        public DateTimeOffset PlantCreatedOn;


        #endregion

        #region Commands

        #region Command Events

        /// <summary>
        /// Executes the command for Select LogBook View Row
        /// </summary>
        public DelegateCommand<LogBookUIBindingModel> SelectLogBookTappedCommand { get; }

        #endregion


        #endregion

        #region  Properties

        public string SensorName
        {
            get { return _sensorName; }
            set
            {
                if (_sensorName != value)
                { _sensorName = value; 
                RaisePropertyChanged("SensorName"); 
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
                    RaisePropertyChanged("FacilityName");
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
                    RaisePropertyChanged("PageTitle");
                }
            }
        }
        /// <summary>
        /// Holds the raw entries of the most recently fetched window only. Each fetch replaces it
        /// rather than appending to it.
        /// </summary>
        private ObservableCollection<EachLogbook> _allLogBookList;

        /// <summary>
        /// Gets or sets the list of all LogBooks raised
        /// </summary>
        public ObservableCollection<EachLogbook> AllLogBookList
        {
            get { return _allLogBookList; }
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
        /// The rows shown in the list. It is created empty in the constructor, and after each added
        /// row it is replaced with a new, sorted collection.
        /// </summary>
        private ObservableCollection<LogBookUIBindingModel> _logBookUIList;

        /// <summary>
        /// Gets the list of LogBook View Model 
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
        /// A second collection rebuilt from LogBookUIList after each added row during conversion.
        /// </summary>
        private ObservableCollection<LogBookUIBindingModel> _copyOfLogbookUIList;

        /// <summary>
        /// Gets the list of LogBook View Model 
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

        private string _dateRangeInfoMessage;

        /// <summary>
        /// Represents Date Range Info Message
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
        /// Start of the current fetch window. The 60-day limit is measured as whole days from
        /// today's midnight back to this value.
        /// </summary>
        private DateTime _dateTimeStartDate;

        /// <summary>
        /// Gets the selected start date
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
        /// End of the current fetch window. Each step gives it the old start value, so consecutive
        /// windows share a boundary.
        /// </summary>
        private DateTime _dateTimeEndDate;

        /// <summary>
        /// Gets the selected end date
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
        /// True from the moment a non-empty fetch is queued for conversion until that conversion
        /// finishes. Load-more does nothing while it is set.
        /// </summary>
        private bool _isConverting;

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

        /// <summary>
        /// Set only around the backend call in GetAllLogBookFromBackend. Load-more is ignored while
        /// it is true, and that method's finally block leaves the loader running while it is true.
        /// </summary>
        private bool _isMakingAPICall;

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

        private bool _isRefreshing;

        /// <summary>
        /// gets the IsRefreshing property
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

        #endregion


        #region Command Properties

        /// <summary>
        /// Gets RefreshCommand
        /// </summary>
        private ICommand _refreshCommand;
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

        private ICommand _loadMoreCommand;

        /// <summary>
        /// Gets LoadMoreCommand 
        /// </summary>
        public ICommand LoadMoreCommand
        {
            get
            {
                return _loadMoreCommand
                       ?? (_loadMoreCommand = new Command(() =>
                       {
                           ExecuteLoadMoreCommand();
                       }));
            }
        }

        private ICommand _showSnackbarCommand;

        /// <summary>
        /// Represents ShowSnackBarCommand
        /// </summary>
        public ICommand ShowSnackbarCommand
        {
            get
            {
                return _showSnackbarCommand
                       ?? (_showSnackbarCommand  = new Command(() =>
                       {
                           ExecuteShowSnackbarCommand();
                       }));
            }
        }

        void ExecuteShowSnackbarCommand()
        {
            // Shows the translated feature-not-implemented text as a snackbar.
            GlobalUtils.Instance.ShowSnackBarMessage(GlobalUtils.Instance.TranslateKeyText("Misc.FeatureNotImplementedText", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), 2);
        }

        /// <summary>
        /// Reloads the logbook list starting from the last seven days
        /// </summary>
        private async void ExecuteRefreshCommand()
        {
            // Clears both row collections and resets the window to the last seven days, so a
            // refresh starts again from the most recent week.
            IsRefreshing = true;
            LogBookUIList = new ObservableCollection<LogBookUIBindingModel>();
            CopyOfLogbookUIList = new ObservableCollection<LogBookUIBindingModel>();
            DateTimeEndDate = DateTime.Now;
            DateTimeStartDate = DateTimeEndDate.AddDays(-7);
            // IsRefreshing is cleared before the fetch starts, so the pull-to-refresh indicator
            // ends at once and the loader popup covers the wait instead.
            IsRefreshing = false;
            await GetAllLogBookFromBackend();
        }

        private ICommand _navigateToMenuLevelLogBookCommand;

        /// <summary>
        /// Represents NavigateToMenuLevelLogBookCommand
        /// </summary>
        public ICommand NavigateToMenuLevelLogBookCommand
        {
            get
            {
                return _navigateToMenuLevelLogBookCommand
                       ?? (_navigateToMenuLevelLogBookCommand = new Command(() =>
                       {
                           ExecuteNavigateToMenuLevelLogBookCommand();
                       }));
            }
        }

        private void SetStartandEndDates()
        {
            try
            {
                // Stores the plant creation time and sets the initial window. It runs from the
                // constructor before the first fetch is started.
                PlantCreatedOn = StorageContainer.Instance.selectedPlantCreatedOn;
                DateTimeEndDate =  DateTime.Now;
                DateTimeStartDate = DateTimeEndDate.AddDays(-7);
            }
            catch (Exception exp)
            {
                RaiseException(exp.Message);
            }
        }

        private async void ExecuteLoadMoreCommand()
        {
            // Ignored while a fetch or conversion is in progress, so the same window is not
            // requested twice.
            if (!IsConverting && !IsMakingAPICall)
            {
                // Worked example for a time after midnight: the first window starts seven days
                // before now, which is 6 whole days before today's midnight. Each step adds 7, so
                // windows starting 7 to 56 days back pass (up to 55 days), and the window starting
                // 63 days back (62 days) stops further loading.
                if ((DateTime.Today - DateTimeStartDate).Days < 60)
                {
                    #region Display Loader Popup
                    LoaderPageHandler.Instance.StartLoader(GlobalUtils.Instance.TranslateKeyText("Misc.Loader.LoadingText", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), null, "");
                    #endregion

                    await GetAllLogBookFromBackend();
                }

            }
        }

        private async Task GetAllLogBookFromBackend()
        {
            try
            {
                if ((DateTime.Today - DateTimeStartDate).Days < 60)
                {
                    // The ToEpochTime values are multiplied by 1000 and sent as strings, the same
                    // millisecond scale used when EpochTime is converted back.
                    long endTime = DateTimeEndDate.ToEpochTime() * 1000;
                    long startTime = DateTimeStartDate.ToEpochTime() * 1000;

                    // Without a stored plant id, nothing is fetched and no message is shown. The
                    // finally block then stops the loader.
                    var plantid = await SecureStorage.GetAsync("Plantid");

                    if (!String.IsNullOrEmpty(plantid))
                    {
                        var sensorIOTId = StorageContainer.Instance.newliveValue.SensorEquipmentIotId;
                        LoaderPageHandler.Instance.StartLoader(GlobalUtils.Instance.TranslateKeyText("Misc.Loader.LoadingText", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), null, "");
                        IsMakingAPICall = true;
                        // The API result is copied into a new list, so a null result throws
                        // ArgumentNullException and is reported by the catch.
                        var fetchedLogbooks = new List<EachLogbook>(await BralaRa.Services.APIController.Instance.GetAllSensorLevelLogBookAsync(plantid, sensorIOTId, startTime.ToString(), endTime.ToString()));

                        AllLogBookList = new ObservableCollection<EachLogbook>(fetchedLogbooks);
                        IsMakingAPICall = false;
                        if (AllLogBookList != null && AllLogBookList.Count > 0)
                        {
                            // LogBookUIList is bound to the view, and this method can run on a
                            // thread-pool thread when started from the constructor, so items are
                            // added on the main thread.
                            // IsConverting is set before the conversion is queued, so a load-more
                            // in between cannot fetch the same week again.
                            IsConverting = true;
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                LoaderPageHandler.Instance.StartLoader(GlobalUtils.Instance.TranslateKeyText("Misc.Loader.LoadingText", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), null, "");

                                // AllLogBookList is read when the queued action runs on the main
                                // thread, not when it is queued. The conversion also moves the
                                // window back and clears IsConverting.
                                FetchLogBookDetailsFromResourceFileAsync(AllLogBookList);
                            });
                        }
                        else
                        {
                            // An empty week moves the window back seven days and retries here, so
                            // a window past the 60-day limit reaches the "not available" branch
                            // below. The finally block still runs on return.
                            AllLogBookList = new ObservableCollection<EachLogbook>();
                            DateTimeEndDate = DateTimeStartDate;
                            DateTimeStartDate = DateTimeStartDate.AddDays(-7);
                            await GetAllLogBookFromBackend();                            
                            return;                            
                        }
                    }
                }
                else
                { 
                    // Beyond the 60-day limit, the no-messages alert appears only when no rows
                    // have been loaded at all. Otherwise the list just stops growing.
                    if (LogBookUIList.Count == 0)
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await DisplayAlert(GlobalUtils.Instance.TranslateKeyText("facilityLogBook.Label.LogbookNotAvailableText", GlobalVariables.LanguageResourceIds.MENUMODULE),
                                    GlobalUtils.Instance.TranslateKeyText("facilityLogBook.Label.NoLogbookMessagesforPlant", GlobalVariables.LanguageResourceIds.MENUMODULE),
                                    GlobalUtils.Instance.TranslateKeyText("Misc.Ok", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
                        });
                }

            }
            catch (Exception exp)
            {
                #region Remove Loader Popup
                // On failure IsMakingAPICall is cleared so that later load-more calls are not
                // blocked, and the loader is stopped here as well as in finally.
                IsMakingAPICall = false;
                LoaderPageHandler.Instance.StopLoader();
                RaiseException(exp.Message);
                #endregion
            }
            finally
            {
                // The loader stays up only while a backend call is flagged. The main-thread
                // conversion starts its own loader and stops it in its own finally.
                if (!IsMakingAPICall)
                {
                    LoaderPageHandler.Instance.StopLoader();
                }
            }
        }

        /// <summary>
        /// Converts the fetched logbooks into list items using the translated titles and descriptions
        /// </summary>
        /// <param name="allLogBookList">The logbooks fetched from the backend.</param>
        private void FetchLogBookDetailsFromResourceFileAsync(ObservableCollection<EachLogbook> allLogBookList)
        {
            try
            {
                LoaderPageHandler.Instance.StartLoader(GlobalUtils.Instance.TranslateKeyText("Misc.Loader.LoadingText", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), null, "");

                foreach (EachLogbook logbook in allLogBookList)
                {
                    // The first five characters of ErrorCode form the resource key prefix for both
                    // the title and the description. A shorter code throws
                    // ArgumentOutOfRangeException, and the catch ends the whole conversion.
                    string resourceKeyPrefix = logbook.ErrorCode.Substring(0, 5);
                    string Description = string.Empty;
                    // The description resource is a JSON array of strings. Each line is appended
                    // followed by a newline, and the text stays empty when the array is empty or
                    // its first entry is empty.
                    var descriptionJson = GlobalUtils.Instance.TranslateKeyDescriptionForLogbook(resourceKeyPrefix + ".description", GlobalVariables.LanguageResourceIds.LOGBOOKCODES);
                    if (!String.IsNullOrEmpty(descriptionJson))
                    {
                        var descriptionLines = JsonConvert.DeserializeObject<List<String>>(descriptionJson);
                        if (descriptionLines.Count > 0 && descriptionLines[0] != "")
                        {
                            foreach (var desc in descriptionLines)
                            {
                                Description = Description + desc + "\n";
                            }
                        }
                    }

                    // EpochTime counts milliseconds from the Unix epoch in UTC. For example,
                    // 3600000 is one hour after the epoch, which is then shifted to device local
                    // time.
                    var entryTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(logbook.EpochTime);
                    entryTime = entryTime.ToLocalTime();
                    string logbookTypeWithErrorCode = string.Empty;
                    string sensorDetail = string.Empty;
                    // Type is compared after ToLower, so 'System' and 'SYSTEM' both get the 'SYS -
                    // ' prefix.
                    if (logbook.Type.ToLower() == "system")
                    {
                        logbookTypeWithErrorCode = "SYS - " + logbook.ErrorCode;
                    }
                    else
                    {
                        // A non-system entry shows 'SensorId - ErrorCode' with the equipment model
                        // as detail only when both values are non-null. Otherwise it shows the
                        // error code alone with an empty detail.
                        if (logbook.SensorId != null && logbook.EquipmentModel != null)
                        {
                            logbookTypeWithErrorCode = logbook.SensorId + " - " + logbook.ErrorCode;
                            sensorDetail = logbook.EquipmentModel;
                        }
                        else
                        {
                            logbookTypeWithErrorCode = logbook.ErrorCode;
                        }
                    }

                    // LogBookDateTime is formatted without a culture argument, so month names and
                    // AM/PM markers follow the device's current culture.
                    LogBookUIList.Add(new LogBookUIBindingModel

                    {
                        LogBookId = logbook.LogbookId,
                        LogBookTitle = GlobalUtils.Instance.TranslateKeyTitleForLogbook(resourceKeyPrefix + ".title", GlobalVariables.LanguageResourceIds.LOGBOOKCODES),
                        LogBookDescription = Description,
                        LogBookDateTime = entryTime.ToString("dd-MMM-yyyy hh:mm tt"),
                        ControllerName = logbook.ControllerName,
                        LogbookTypeWithErrorCode = logbookTypeWithErrorCode,
                        SensorDetails = sensorDetail
                    });
                    // After every added row the whole list is rebuilt: Distinct drops rows that
                    // are equal under the model's equality, and the rest are sorted by LogBookId
                    // in descending order. Each rebuild replaces the bound collection and raises
                    // PropertyChanged.
                    LogBookUIList = new ObservableCollection<LogBookUIBindingModel>(LogBookUIList.Distinct().OrderByDescending(x => x.LogBookId));

                    // The copy is refreshed on every pass, so once the loop ends it matches
                    // LogBookUIList.
                    CopyOfLogbookUIList = new ObservableCollection<LogBookUIBindingModel>(LogBookUIList);
                }

                // The window moves back only after the loop completes. For example, a window from
                // seven days ago to now becomes one from fourteen days ago to seven days ago.
                DateTimeEndDate = DateTimeStartDate;
                DateTimeStartDate = DateTimeStartDate.AddDays(-7);
                
                // IsConverting is cleared before the iOS load-more call below; otherwise
                // ExecuteLoadMoreCommand's own guard would ignore that call.
                IsConverting = false;

                //Added extra check to check if device platform is iOS pls do note that this is done to make sure Load more command and horizontal scroll do not get called at the same time
                if (Xamarin.Essentials.DeviceInfo.Platform == Xamarin.Essentials.DevicePlatform.iOS
                    && LogBookUIList.Count <= 10)
                {
                    ExecuteLoadMoreCommand();
                }
            }
            catch (Exception exp)
            {
                LoaderPageHandler.Instance.StopLoader();
                RaiseException(exp.Message);
            }
            finally
            {
                // After a successful conversion IsConverting is already false, so the loader is
                // stopped here.
                if(!IsConverting)
                LoaderPageHandler.Instance.StopLoader();
            }
        }


        /// <summary>
        /// Uses the logbook page title, and the selected sensor's serial number when the sensor
        /// name is null or empty.
        /// </summary>
        void BindNavigationBarItems()
        {
            PageTitle = GlobalUtils.Instance.TranslateKeyText("sensorModule.pageTitle.LogBookMessages", GlobalVariables.LanguageResourceIds.SENSORMODULE);

            FacilityName = StorageContainer.Instance.selectedPlantName;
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

        async void ExecuteNavigateToMenuLevelLogBookCommand()
        {
            // The URI starts with '/', so Prism navigates absolutely and rebuilds the stack from
            // the master-detail page instead of pushing onto the current one.
            await _navigationService.NavigateAsync("/BralaRaMasterDetailPage/NavigationPage/LogbookCollectionViewPage");
        }
        #endregion

        #region Constructors

        public LogBookListPageViewModel(INavigationService navigationService) : base (navigationService)
        {
            _navigationService = navigationService;
            // Row taps pass the bound LogBookUIBindingModel to
            // OnSelectlogBookTappedCommandExcecute.
            SelectLogBookTappedCommand = new DelegateCommand<LogBookUIBindingModel>(OnSelectlogBookTappedCommandExcecute);

            SetStartandEndDates();
            // LogBookUIList must exist before the first fetch, because the alert branch reads its
            // Count and the conversion adds rows to it.
            LogBookUIList = new ObservableCollection<LogBookUIBindingModel>();
            // Task.Run starts the first fetch on a thread-pool thread, so the constructor returns
            // before any data arrives.
            Task.Run(async () =>
            {
                await GetAllLogBookFromBackend();
            });
        }


        /// <summary>
        /// This Method Navigates to Selected Log data view
        /// </summary>
        /// <param name="selectedlogbook"> Represents the Selected log book.</param>
        private void OnSelectlogBookTappedCommandExcecute(LogBookUIBindingModel selectedlogbook)
        {
            try
            {
                // The selected row is passed to the detail page through the shared
                // StorageContainer rather than through navigation parameters.
                StorageContainer.Instance.tempValue = selectedlogbook;
                _navigationService.NavigateAsync("LogBookDetailPage");
            }
            catch (Exception)
            {

            }

        }

        #endregion

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Arriving at the page rebinds only the navigation bar text. Data is loaded from the
            // constructor, refresh and load-more paths, not here.
            BindNavigationBarItems();
        }
        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
        }
    }
}
