/*
 * Lists a plant's facility logbook messages one week at a time. The constructor sets the window to
 * the last seven days and queues the first fetch. GetAllLogBookFromBackend reads the plant id from
 * SecureStorage and asks APIController for entries between the window's bounds in epoch
 * milliseconds. A non-empty result goes to FetchLogBookDetailsFromResourceFile, which turns each
 * raw EachLogbook into a LogBookUIBindingModel with a localized title, description and label. Load
 * more and pull-to-refresh both move the window one week back and fetch again, appending older
 * entries to the same LogBookUIList; tapping an entry stores it in
 * StorageContainer.Instance.tempValue, which the detail page reads on arrival.
 */
using IdentityModel;
using IdentityModel.OidcClient;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Polly;
using System.Net.Http;
using Xamarin.Essentials;
using BralaRa.Common.Core;
using BralaRa.Common.Utilities;
using BralaRa.Services;
using BralaRa.Model;
using BralaRa.Common.SharedResources;

namespace BralaRa.ViewModels.Menu.FacilityLogBookMessages
{
    public class FacilityLogBookMessageListingPageViewModel : VMBase
    {
        #region ---Private fields for this class	
        private Prism.Navigation.INavigationService _navigationService;
        /// <summary>
        /// Raw entries of the most recent window only; each fetch replaces this collection.
        /// </summary>
        ObservableCollection<EachLogbook> _allLogBookList;
        /// <summary>
        /// Display entries for every window fetched so far; after construction it is only appended
        /// to, never cleared or replaced.
        /// </summary>
        ObservableCollection<LogBookUIBindingModel> _logBookUIList;
        private bool _isRefreshing;
        private string _facilityName;
        private string _pageTitle;
        #endregion
        #region -------------Put public properties here ------------
        public DelegateCommand<LogBookUIBindingModel> SelectlogBookTappedCommand { get; }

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
        /// Unlike the other setters, this one raises PropertyChanged even when the value is
        /// unchanged.
        /// </summary>
        public bool IsRefreshing
        {
            get{return _isRefreshing; }
            set{
                    _isRefreshing = value;
                    RaisePropertyChanged(nameof(IsRefreshing));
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

        ICommand _refreshCommand;
        /// <summary>
        /// Created on first access and cached, so the view always binds to the same Command
        /// instance.
        /// </summary>
        public ICommand RefreshCommand => _refreshCommand ?? (_refreshCommand = new Command(() =>
        {
            ExecuteRefreshCommand();
        }));
        ICommand _loadMoreCommand;
        public ICommand LoadMoreCommand => _loadMoreCommand ?? (_loadMoreCommand = new Command(() =>
        {
            ExecuteLoadMoreCommand();
        }));
        string _dateRangeInfoMessage;
        public string DateRangeInfoMessage
        {
            get => _dateRangeInfoMessage;
            set
            {
                if (_dateRangeInfoMessage != value)
                {
                    _dateRangeInfoMessage = value;
                    RaisePropertyChanged(nameof(DateRangeInfoMessage));
                }
            }
        }
        #endregion
        #region --Constructor
        public FacilityLogBookMessageListingPageViewModel(INavigationService navigationService)
       : base(navigationService)
        {
            _navigationService = navigationService; 
             SelectlogBookTappedCommand = new DelegateCommand<LogBookUIBindingModel>(OnSelectlogBookTappedCommandExcecute);
            // The window must be set before the first fetch reads DateTimeStartDate and
            // DateTimeEndDate.
            SetStartandEndDates();
            // Created before the fetch is queued because FetchLogBookDetailsFromResourceFile adds
            // to this list rather than assigning it.
            LogBookUIList = new ObservableCollection<LogBookUIBindingModel>();
            // The fetch adds to the bound list, so it runs on the main thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await GetAllLogBookFromBackend();
            });
        }
        #endregion
        /// <summary>
        /// The detail page reads tempValue in its OnNavigatedTo, so the selection has to be stored
        /// before NavigateAsync is called; the navigation task is not awaited.
        /// </summary>
        private void OnSelectlogBookTappedCommandExcecute(LogBookUIBindingModel selectedlogbook)
        {
            StorageContainer.Instance.tempValue = selectedlogbook;
            _navigationService.NavigateAsync("FacilityLogBookMessageDetailPage");
        }

        private void ExecuteRefreshCommand()
        {
            // Refresh does not reload the current window: it goes through ExecuteLoadMoreCommand,
            // so it also moves the window one week back.
            this.IsRefreshing = true;
            ExecuteLoadMoreCommand();
            this.IsRefreshing = false;
        }

        private void BindNavigationBarItems()
        {
            this.PageTitle = GlobalUtils.Instance.TranslateKeyText("facilityLogBook.PageTitle.AllLogBook", GlobalVariables.LanguageResourceIds.MENUMODULE);
            this.FacilityName = StorageContainer.Instance.selectedPlantName;
        }

        public DateTime DateTimeStartDate { get; set; }
        public DateTime DateTimeEndDate { get; set; }
        /// <summary>
        /// The first window is the last seven days up to now. Example: on 10 Mar at 09:30, the
        /// window is 3 Mar 09:30 to 10 Mar 09:30.
        /// </summary>
        private void SetStartandEndDates()
        {
            try
            {
                this.DateTimeEndDate = DateTime.Now;
                this.DateTimeStartDate = DateTimeEndDate.AddDays(-7);
            }
            catch (Exception ex)
            {
                RaiseException(ex.Message);
            }
        }

        private async void ExecuteLoadMoreCommand()
        {
            // The new window ends where the old one started, so windows meet with no gap. Example:
            // 3 Mar 09:30 to 10 Mar 09:30 becomes 24 Feb 09:30 to 3 Mar 09:30.
            this.DateTimeEndDate = this.DateTimeStartDate;
            this.DateTimeStartDate = DateTimeStartDate.AddDays(-7);
            await GetAllLogBookFromBackend();
        }
     
        private async Task GetAllLogBookFromBackend()
        {
            string dateRangeText;
            try
            {               
                // ToEpochTime gives whole Unix seconds, and multiplying by 1000 sends
                // milliseconds, so 1 Jan 1970 00:00:10 UTC becomes 10000.
                var endTime = DateTimeEndDate.ToEpochTime() * 1000;
                var startTime = DateTimeStartDate.ToEpochTime() *1000;

                LoaderPageHandler.Instance.StartLoader(GlobalUtils.Instance.TranslateKeyText("Misc.Loader.LoadingText", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
                // With no stored plant id nothing is fetched and no message is shown; the finally
                // block still stops the loader.
                string Plantid = await SecureStorage.GetAsync("Plantid");
                if (!string.IsNullOrEmpty(Plantid))
                {
                    // AllLogBookList is replaced with only this window's entries, while
                    // LogBookUIList keeps what earlier windows added.
                    var allLogBookList = new List<EachLogbook>(await APIController.Instance.GetAllFaclitiyLogBookAsync(Plantid, startTime.ToString(), endTime.ToString()));
                    this.AllLogBookList = new ObservableCollection<EachLogbook>(allLogBookList);

                    string startDate = DateTimeStartDate.ToString("dd-MMM-yyyy");
                    string endDate = DateTimeEndDate.ToString("dd-MMM-yyyy");
                    // The label runs from this window's start date to today's date taken from
                    // DateTime.Now, both formatted dd-MMM-yyyy.
                    DateRangeInfoMessage = GlobalUtils.Instance.TranslateKeyText("facilityLogBook.Label.ShowingDataFromText", GlobalVariables.LanguageResourceIds.MENUMODULE) + DateTimeStartDate.ToString("dd-MMM-yyyy") + GlobalUtils.Instance.TranslateKeyText("Misc.To",GlobalVariables.LanguageResourceIds.DASHBOARDMODULE) +DateTime.Now.ToString("dd-MMM-yyyy");                   

                    // Only a non-empty result is mapped for display; an empty one leaves
                    // LogBookUIList as it was and tells the user instead.
                    if (this.AllLogBookList != null && this.AllLogBookList.Count > 0)
                    {
                        FetchLogBookDetailsFromResourceFile(this.AllLogBookList);
                    }
                    else
                    {
                        // The loader is stopped before the alert is queued; the finally block
                        // calls StopLoader again.
                        LoaderPageHandler.Instance.StopLoader();
                        // This message names the window's own start and end dates and ends with a
                        // second line suggesting to load more.
                        dateRangeText = GlobalUtils.Instance.TranslateKeyText("facilityLogBook.Label.NoNewLogbookMessageText", GlobalVariables.LanguageResourceIds.MENUMODULE) + startDate + GlobalUtils.Instance.TranslateKeyText("Misc.To", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE) + endDate + ".\n" + GlobalUtils.Instance.TranslateKeyText("facilityLogBook.Label.TryLoadMoreText", GlobalVariables.LanguageResourceIds.MENUMODULE);
                        // The alert is posted to the main thread's queue, so the fetch ends without
                        // waiting for it.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await DisplayAlert(GlobalUtils.Instance.TranslateKeyText("facilityLogBook.Label.LogbookNotAvailableText", GlobalVariables.LanguageResourceIds.MENUMODULE), dateRangeText, GlobalUtils.Instance.TranslateKeyText("Misc.Ok", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
                       
                        });
                        
                    }
                   
                }
            }
            catch (Exception e)
            {
                // Any failure, including one from the API call or SecureStorage, reaches the user
                // only as its message through RaiseException; the loader is still stopped in
                // finally.
                RaiseException(e.Message);
            }
            finally
            {
                LoaderPageHandler.Instance.StopLoader();
            }
        }

        /// <summary>
        /// Maps each raw entry to a display model and appends it; its own loader start and stop
        /// nest inside the caller's, whose finally stops the loader once more.
        /// </summary>
        private void FetchLogBookDetailsFromResourceFile(ObservableCollection<EachLogbook> allLogBookList)
        {
            try
            {
                LoaderPageHandler.Instance.StartLoader(GlobalUtils.Instance.TranslateKeyText("Misc.Loader.LoadingText", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
                foreach (EachLogbook currentlogbook in allLogBookList)
                {
                    // The first five characters of the error code form the resource key prefix,
                    // for example "E1234" from "E1234-02". A code shorter than five characters
                    // makes Substring throw; the catch reports it and entries already added stay
                    // in the list.
                    string logCode = currentlogbook.ErrorCode.Substring(0, 5);
                    string logbookdescription = string.Empty;
                    string resourceValues = GlobalUtils.Instance.TranslateKeyDescriptionForLogbook(logCode + ".description", GlobalVariables.LanguageResourceIds.LOGBOOKCODES);

                    if (!string.IsNullOrEmpty(resourceValues))
                    {
                        List<string> messages = JsonConvert.DeserializeObject<List<string>>(resourceValues);

                        // The resource holds a JSON array of lines, each appended with a trailing
                        // newline, so ["Check wiring", "Restart"] gives Check wiring, newline,
                        // Restart, newline. If the first line is empty, the description stays
                        // empty even when later lines are not.
                        if (messages.Count > 0 && messages[0] != "")
                        {
                            foreach (string message in messages)
                            {
                                logbookdescription = logbookdescription + message + "\n";
                            }
                        }
                    }

                    // EpochTime is counted as seconds after this UTC origin, so 86400 becomes 2
                    // Jan 1970 00:00 UTC, which is then converted to the device's local time
                    // before formatting.
                    DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
                    string errorcodeType = string.Empty;
                    string equipmentmodel = string.Empty;
                    // Type is compared case-insensitively, so "System" and "SYSTEM" both give "SYS
                    // - " plus the code. A non-system entry gets its sensor id prefix and
                    // equipment model only when both are present; otherwise the label is the bare
                    // error code and SensorDetails stays empty.
                    if (currentlogbook.Type.ToLower() == "system")
                    {
                        errorcodeType = "SYS - " + currentlogbook.ErrorCode;
                    }
                    else if (currentlogbook.SensorId != null && currentlogbook.EquipmentModel != null)
                    {
                        errorcodeType = currentlogbook.SensorId + " - " + currentlogbook.ErrorCode;
                        equipmentmodel = currentlogbook.EquipmentModel;
                    }
                    else
                    {
                        errorcodeType = currentlogbook.ErrorCode;
                    }
                    this.LogBookUIList.Add(new LogBookUIBindingModel()
                    {
                        LogBookTitle = GlobalUtils.Instance.TranslateKeyTitleForLogbook(logCode + ".title", GlobalVariables.LanguageResourceIds.LOGBOOKCODES),
                        LogBookDescription = logbookdescription,
                        LogBookDateTime = dtDateTime.AddSeconds(currentlogbook.EpochTime).ToLocalTime().ToString("dd-MMM-yyyy hh:mm tt"),
                        ControllerName = currentlogbook.ControllerName,
                        LogbookTypeWithErrorCode = errorcodeType,
                        SensorDetails = equipmentmodel

                    });
                }
                // Raised once after the loop for the list property itself; the Add calls above
                // already notify per item through the ObservableCollection.
                RaisePropertyChanged(nameof(LogBookUIList));

            }
            catch (Exception exception)
            {
                RaiseException(exception.Message);
            }
            finally
            {
                LoaderPageHandler.Instance.StopLoader();
            }
        }

        #region --Navigation
        /// <param name="parameters">Parameters.</param>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Title and facility name are read again on every arrival, so they follow the current
            // selectedPlantName.
            BindNavigationBarItems();
        }
        #endregion

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
        }
    }
}
