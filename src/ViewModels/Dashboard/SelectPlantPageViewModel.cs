/*
 * Lets the user pick a plant from the list fetched for the current customer, then saves that
 * choice and opens the live data page. Opening the page starts the loader and loads the list in
 * the background, and pull-to-refresh reloads it while IsRefreshing is set. Each load replaces
 * PlantList with a new collection and stops the loader when it ends, whether it worked or failed.
 * Choosing a plant writes its name and id to secure storage and sets the shared StorageContainer
 * selection before navigating, so the next page can read them.
 */
using BralaRa.Common.Core;
using BralaRa.Common.SharedResources;
using BralaRa.Common.Utilities;
using BralaRa.Model;
using BralaRa.Services;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;

namespace BralaRa.ViewModels.Dashboard
{
    /// <summary>
    /// view model of Select plant page
    /// </summary>
    public class SelectPlantPageViewModel : VMBase
    {
        #region Private Variables
        private INavigationService _navigationService;
        private ObservableCollection<Plant> _plantList;       
        #endregion

        #region Public Variables     
        /// <summary>
        /// delegate select plant tapped command
        /// </summary>
        public DelegateCommand<Plant> SelectPlantTappedCommand { get; private set; }
        /// <summary>
        /// plant list object collection
        /// </summary>
        public ObservableCollection<Plant> PlantList
        {
            get => _plantList;
            // SetProperty notifies only when a different collection is assigned, so loads replace
            // the whole collection to make the view refresh.
            set => SetProperty(ref _plantList, value);
        }
        private bool _isRefreshing;
        /// <summary>
        /// is refresh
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
                // Unlike PlantList, this notifies on every assignment, even when the value is
                // unchanged.
                RaisePropertyChanged("IsRefreshing");
            }
        }
        /// <summary>
        /// The command is built on first read of RefreshCommand and the same instance is reused
        /// after that.
        /// </summary>
        ICommand _refreshCommand;
        /// <summary>
        /// refresh command
        /// </summary>
        public ICommand RefreshCommand => _refreshCommand ?? (_refreshCommand = new Xamarin.Forms.Command(() =>
        {
            ExecuteRefreshCommand();
        }));
        #endregion

        #region CTOR
        /// <summary>
        /// Constructor
        /// </summary>
        public SelectPlantPageViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            _navigationService = navigationService;
            SelectPlantTappedCommand = new DelegateCommand<Plant>(SelectPlantTappedCommandExecute);
        }
        #endregion

        #region Command div

        /// <summary>
        /// Delegate command binding for select plant command
        /// </summary>
        private async void SelectPlantTappedCommandExecute(Plant selectedPlant)
        {
            try
            {
                // A null selectedPlant throws here, and the catch below reports it, so nothing is
                // stored and no navigation happens.
                await SecureStorage.SetAsync("PlantName", selectedPlant.PlantName);
                await SecureStorage.SetAsync("Plantid", selectedPlant.PlantId);

                // Runs only after both storage writes succeed, so a failed write leaves the
                // previous selection in place.
                StorageContainer.Instance.SelectedPlant = selectedPlant;
                StorageContainer.Instance.selectedPlantCreatedOn = selectedPlant.CreatedOn.ToLocalTime() ;               
                // The path starts with "/", so Prism rebuilds the navigation stack from the root
                // and this page is not left behind it.
                await NavigationService.NavigateAsync("/BralaRaMasterDetailPage/NavigationPage/LiveDataPage");
            }
            catch (Exception ex)
            {
                RaiseException(ex.Message);
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// bind plant list which is assigned to respective user 
        /// </summary>
        internal async Task BindPlantListAsync()
        {
            try
            {             
                List<Plant> lstPlantlist = await APIController.Instance.GetPlantListforCustomer();
                // A null result from the API throws here, and the old list stays bound.
                PlantList = new ObservableCollection<Plant>(lstPlantlist);
            }
            catch (Exception exception)
            {
                RaiseException(exception.Message);
            }
            finally
            {
                // Runs on success and failure alike, so a failed load never leaves the loader on
                // screen.
                LoaderPageHandler.Instance.StopLoader();
            }            
        }
        #endregion
        #region Overriden Methods      
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            LoaderPageHandler.Instance.StartLoader(GlobalUtils.Instance.TranslateKeyText("Misc.Loader.LoadingText", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), null, "");
            // The list loads in the background without being awaited, after the loader has
            // started, so the loader is stopped when this load ends.
            Task.Run(async () => await BindPlantListAsync());
        }      
        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);           
        } 
        #endregion

        async void ExecuteRefreshCommand()
        {
            IsRefreshing = true;
            // BindPlantListAsync catches its own errors, so IsRefreshing is always cleared
            // afterwards, even when the load fails.
            await BindPlantListAsync();
            IsRefreshing = false;
        }  
    }
}
