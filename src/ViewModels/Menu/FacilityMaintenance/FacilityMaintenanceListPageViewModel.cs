/*
 * Lists every maintenance record of the current plant. The constructor queues
 * GetAllMaintenanceAtPlantLevel on the main thread and sets the page title and facility name. The
 * fetch reads the plant id from SecureStorage, loads the records through APIController, and
 * rewrites each record's NetworkName into the combined text the detail page shows. Pull-to-refresh
 * runs the same fetch again, and tapping a record stores it in StorageContainer.Instance.tempValue
 * before navigating to the detail page.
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
using Xamarin.Essentials;
using Xamarin.Forms;

namespace BralaRa.ViewModels.Menu.FacilityMaintenance
{
    public class FacilityMaintenanceListPageViewModel : VMBase
    {
        #region ---Private fields for this class	
        private readonly INavigationService _navigationService;
        /// <summary>
        /// Replaced as a whole on each fetch, so the view rebinds to the new collection rather than
        /// tracking item changes.
        /// </summary>
        ObservableCollection<EachFacilityLevelMaintenance> _allMaintenanceList;
        private string _facilityName;
        private string _pageTitle;
        private bool _isRefreshing;
        #endregion
        #region -------------Put public properties here ------------
        public DelegateCommand<EachFacilityLevelMaintenance> SelectMaintenanceTappedCommand { get; }

        public ObservableCollection<EachFacilityLevelMaintenance> AllMaintenanceList
        {
            get
            {
                return _allMaintenanceList;
            }
            set
            {
                if (_allMaintenanceList != value)
                {
                    _allMaintenanceList = value;
                    RaisePropertyChanged(nameof(AllMaintenanceList));
                }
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

        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is unchanged.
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

        ICommand _refreshCommand;
        /// <summary>
        /// Created on first access and then reused.
        /// </summary>
        public ICommand RefreshCommand => _refreshCommand ?? (_refreshCommand = new Command(() =>
        {
            ExecuteRefreshCommand();
        }));
        #endregion
        #region --Constructor
        public FacilityMaintenanceListPageViewModel(INavigationService navigationService)
       : base(navigationService)
        {

            _navigationService = navigationService;
            SelectMaintenanceTappedCommand = new DelegateCommand<EachFacilityLevelMaintenance>(OnSelectMaintenanceTappedCommandExcecute);
            // The first load runs on the main thread, where the loader and the bound list are
            // updated, and the constructor does not wait for it, so the list fills in after the
            // page appears.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await GetAllMaintenanceAtPlantLevel();
            });

            // Runs once here, not in OnNavigatedTo, so the title and facility name are not read
            // again when the user returns to this page.
            BindNavigationBarItems();
        }
        #endregion
        #region --Navigation
        /// <param name="parameters">Parameters.</param>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
        }
        #endregion

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
        }

        private void OnSelectMaintenanceTappedCommandExcecute(EachFacilityLevelMaintenance selectedmaintenance)
        {
            // The detail page casts tempValue to EachFacilityLevelMaintenance in its
            // OnNavigatedTo, so it must be stored first; NavigateAsync is not awaited.
            StorageContainer.Instance.tempValue = selectedmaintenance;
            _navigationService.NavigateAsync("FacilityMaintenanceDetailPage");
        }

        private void BindNavigationBarItems()
        {
            this.FacilityName = StorageContainer.Instance.selectedPlantName;
            this.PageTitle = GlobalUtils.Instance.TranslateKeyText("facilityMaintenance.PageTitle.AllMaintenance", GlobalVariables.LanguageResourceIds.MENUMODULE);
        }

        private async Task GetAllMaintenanceAtPlantLevel()
        {
            try
            {
                LoaderPageHandler.Instance.StartLoader(GlobalUtils.Instance.TranslateKeyText("Misc.Loader.LoadingText", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
                string Plantid = await SecureStorage.GetAsync("Plantid");
                // An empty or missing plant id skips the fetch and leaves the current list; the
                // loader is still stopped in finally.
                if (!string.IsNullOrEmpty(Plantid))
                {
                    ObservableCollection<EachFacilityLevelMaintenance> allMaintenanceList = await APIController.Instance.GetAllFacilityLevelMaintenanceAsync(Plantid);
                    AllMaintenanceList = new ObservableCollection<EachFacilityLevelMaintenance>(allMaintenanceList);

                    foreach (EachFacilityLevelMaintenance l in this.AllMaintenanceList)
                    {
                        // Rewrites NetworkName in place. Example: network "N1", controller "C1",
                        // equipment "Pump", model "X2" give "N1C1, Pump - X2", with network and
                        // controller joined without a separator.
                        l.NetworkName = l.NetworkName + l?.ControllerName + ", " + l?.EquipmentName + " - " + l?.EquipmentModel;
                    }
                }
            }
            catch (Exception e)
            {
                // Errors reach the user only as the exception message through RaiseException; if
                // the API call fails before the assignment, AllMaintenanceList keeps its earlier
                // value.
                RaiseException(e.Message);
            }
            finally
            {
                LoaderPageHandler.Instance.StopLoader();
            }
        }

        private async void ExecuteRefreshCommand()
        {
            // Awaits the fetch, so IsRefreshing stays true until the records are loaded or the
            // fetch fails.
            this.IsRefreshing = true;
            await GetAllMaintenanceAtPlantLevel();
            this.IsRefreshing = false;
        }
    }
}
