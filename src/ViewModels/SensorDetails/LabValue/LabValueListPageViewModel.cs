/*
 * Loads the lab values of the sensor in StorageContainer.Instance.newliveValue through
 * APIController and exposes them as AllLabValueList for binding. OnNavigatedTo fills the
 * navigation bar and then awaits the load, and the refresh command runs the same load with
 * IsRefreshing set around it. Tapping an entry stores it in the shared
 * StorageContainer.Instance.tempValue before opening the detail page. Two more commands open the
 * new lab value form and the reminder form, and the loader overlay is shown for the length of each
 * load.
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

namespace BralaRa.ViewModels.SensorDetails.LabValue
{
    /// <summary>
    /// The lab values stored for the selected sensor, newest first. The list is read again each time
    /// the page is shown, so a value stored on AddNewLabValuePage or deleted on LabValueDetailPage
    /// shows on return.
    /// </summary>
    public class LabValueListPageViewModel : VMBase
    {
        #region --Private variables--

        /// <summary>
        /// Kept for the commands and the tap handler; the same instance is also handed to the base
        /// class.
        /// </summary>
        INavigationService _navigationService;
        private ObservableCollection<EachLabValue> _allLabValueList;
        bool _isRefreshing;
        string _facilityName;
        string _pageTitle;
        private ICommand _refreshCommand;
        private ICommand _storeLabValueCommand;
        private ICommand _setReminderCommand;
        #endregion--Private variables--

        #region--Public properties--

        /// <summary>
        /// Opens the detail page of the tapped lab value.
        /// </summary>
        public DelegateCommand<EachLabValue> SelectLabValueTappedCommand { get; }

        /// <summary>
        /// The list shown; the no-data image shows while it is null or empty.
        /// </summary>
        public ObservableCollection<EachLabValue> AllLabValueList
        {
            get { return _allLabValueList; }
            set
            {
                // Raised on every set without comparing, and each load assigns a new collection,
                // so the view rebinds the whole list.
                _allLabValueList = value;
                RaisePropertyChanged(nameof(AllLabValueList));
            }
        }

        /// <summary>
        /// Raised on every set even when unchanged, unlike FacilityName and PageTitle, which
        /// compare first.
        /// </summary>
        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set
            {
                _isRefreshing = value;
                RaisePropertyChanged(nameof(IsRefreshing));
            }
        }

        /// <summary>
        /// The selected plant name from StorageContainer, set in BindNavigationBarItems.
        /// </summary>
        public string FacilityName
        {
            get { return _facilityName; }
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
            get { return _pageTitle; }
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
        /// Created on first read and cached; ExecuteRefreshCommand is async void, so the command
        /// returns before the reload ends.
        /// </summary>
        public ICommand RefreshCommand => _refreshCommand ?? (_refreshCommand = new Command(() =>
        {
            ExecuteRefreshCommand();
        }));

        /// <summary>
        /// "Store lab value": the form for a new lab value.
        /// </summary>
        public ICommand StoreLabValueCommand => _storeLabValueCommand ?? (_storeLabValueCommand = new Command(async () =>
        {
            await _navigationService.NavigateAsync("AddNewLabValuePage");
        }));

        /// <summary>
        /// Opens the reminder form with no navigation parameters, unlike the maintenance detail
        /// page, which passes a title and description.
        /// </summary>
        public ICommand SetReminderCommand => _setReminderCommand ?? (_setReminderCommand = new Command(async () =>
        {
            await _navigationService.NavigateAsync("AddNewReminderPage");
        }));
        #endregion--Public properties--

        #region--Constructor --

        /// <summary>
        /// Only wires the tap command; the first load happens in OnNavigatedTo, not here.
        /// </summary>
        public LabValueListPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;
            SelectLabValueTappedCommand = new DelegateCommand<EachLabValue>(OnSelectLabValueTappedCommandExecute);
        }
        #endregion--Constructor --

        #region--Private methods--

        /// <summary>
        /// Every exception is caught here, including a NullReferenceException when newliveValue is
        /// null, so callers can await it without their own try block.
        /// </summary>
        private async Task GetLabValuesListAsync()
        {
            try
            {
                // The finally block stops the loader on success, on a null result and on an
                // exception alike.
                LoaderPageHandler.Instance.StartLoader(GlobalUtils.Instance.TranslateKeyText("Misc.Loader.LoadingText", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
                // A null result (the request failed) leaves the list shown before.
                var allLabValues = await APIController.Instance.GetAllLabValuesAsync(StorageContainer.Instance.newliveValue.SensorEquipmentIotId);
                if (allLabValues != null)
                {
                    // The API result is copied into a new collection so the setter raises the
                    // change.
                    AllLabValueList = new ObservableCollection<EachLabValue>(allLabValues);
                }
            }
            catch (Exception err)
            {
                // Only the message is reported; the list keeps what it showed before.
                RaiseException(err.Message);
            }
            finally
            {
                LoaderPageHandler.Instance.StopLoader();
            }
        }

        /// <summary>
        /// Because GetLabValuesListAsync catches its own exceptions, IsRefreshing is always cleared
        /// after the reload ends, even when it failed.
        /// </summary>
        private async void ExecuteRefreshCommand()
        {
            IsRefreshing = true;
            await GetLabValuesListAsync();
            IsRefreshing = false;
        }

        private async void OnSelectLabValueTappedCommandExecute(EachLabValue selectedLabValue)
        {
            // The detail page reads the lab value from tempValue when it is shown.
            StorageContainer.Instance.tempValue = selectedLabValue;
            await _navigationService.NavigateAsync("LabValueDetailPage");
        }

        /// <summary>
        /// Runs on every navigation to the page, so a different selected plant shows on return.
        /// </summary>
        private void BindNavigationBarItems()
        {
            PageTitle = GlobalUtils.Instance.TranslateKeyText("sensorModule.pageTitle.LabValues", GlobalVariables.LanguageResourceIds.SENSORMODULE);
            FacilityName = StorageContainer.Instance.selectedPlantName;
        }
        #endregion--Private methods--

        #region--Overrides--

        /// <summary>
        /// The base call comes first, then the title bar, then the load; being async void,
        /// navigation goes on before the list arrives.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            BindNavigationBarItems();
            await GetLabValuesListAsync();
        }
        #endregion--Overrides--
    }
}
