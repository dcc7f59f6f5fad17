/*
 * Supplies the settings tab container with the name of the currently selected plant. The name is
 * read from the shared StorageContainer each time the page is navigated to, so a plant chosen
 * elsewhere appears when the user returns.
 */
using BralaRa.Common.Core;
using BralaRa.Common.SharedResources;
using Prism.Navigation;

namespace BralaRa.ViewModels.Menu.Settings
{
    public class SettingTabbedPageViewModel : VMBase
    {

        #region Fields
        private string _facilityName;
        #endregion

        #region Properties
        public string FacilityName
        {
            get => _facilityName;
            set
            {
                if (_facilityName != value)
                {
                    _facilityName = value;
                    RaisePropertyChanged("FacilityName");
                }
            }
        }
        #endregion

        #region Constructor
        public SettingTabbedPageViewModel(INavigationService navigationService) : base(navigationService)
        {

        }
        #endregion

        #region Methods and Commands
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Runs after the base handler on every arrival, including returns from child pages, so
            // FacilityName follows the latest selection. An unchanged name raises no change
            // notice.
            this.BindNavigationBarItems();
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
        }

        private void BindNavigationBarItems()
        {
            this.FacilityName = StorageContainer.Instance.selectedPlantName;
        }
        #endregion
    }
}
