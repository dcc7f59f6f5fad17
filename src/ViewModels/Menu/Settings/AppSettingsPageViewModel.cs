/*
 * Builds the version label for the app settings screen once, when the view model is constructed,
 * from Xamarin.Essentials VersionTracking. Nothing refreshes it afterwards, so the label shows the
 * running install for the life of this view model.
 */
using BralaRa.Common.SharedResources;
using BralaRa.Common.Utilities;
using BralaRa.Model;
using BralaRa.Pages.Menu.Settings;
using BralaRa.Services;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace BralaRa.ViewModels.Menu.Settings
{
    public class AppSettingsPageViewModel : VMBase
    {
        #region Fields
        private INavigationService _navigationService { get; }
        private string _appVersion;

        #endregion

        #region Properties
        public string AppVersion
        {
            get => _appVersion;
            set
            {
                if (_appVersion != value)
                {
                    _appVersion = value;
                    RaisePropertyChanged("AppVersion");
                }
            }
        }
        #endregion

        #region Constructor
        public AppSettingsPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;
            FetchAppDetails();
        }
        #endregion

        #region Methods
        private void FetchAppDetails()
        {
            // Joins the version and the build number. For example, version 2.3.1 with build 45
            // gives "2.3.1 (45)". The setter raises a change notice only when this text differs
            // from the current one.
            AppVersion = VersionTracking.CurrentVersion + " (" + VersionTracking.CurrentBuild + ")";
        }
        #endregion
    }
}
