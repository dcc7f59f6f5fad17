/*
 * Builds a fixed side menu in the constructor and maps each menu item object to the page it opens,
 * so a tap navigates to "NavigationPage/" plus that page name. The constructor also starts a
 * fire-and-forget read of the user's name, email and scope from secure storage, so those
 * properties fill in after construction. Logout runs as a strict sequence: sign out through the
 * sign-in service, mark the user as logged out, clear credentials, reset navigation to the login
 * page, remove stored profile keys, then call the Firebase initialization's unsubscribe. A failed
 * step shows an alert and stops the sequence, and the loader is stopped on every exit.
 */
using BralaRa.Common.DependencyInjection;
using BralaRa.Common.Utilities;
using BralaRa.Model;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Essentials;
using static BralaRa.Common.Core.GlobalVariables;

namespace BralaRa.ViewModels.Menu
{
    /// <summary>
    /// View model of the master-detail page and of its side menu: the signed-in user, the menu
    /// items that open the plant pages as the Detail, the profile and logout.
    /// </summary>
    public class BralaRaMasterDetailPageViewModel : VMBase
    {
        private readonly IFirebaseInitialization _firebaseInitialization;
        /// <summary>
        /// Keyed by the item object the menu hands back rather than by its translated title.
        /// </summary>
        private readonly Dictionary<MenuHeader, string> _menuTargets = new Dictionary<MenuHeader, string>();
        private string _userName;
        private string _userEmailID;
        private string _userScope;

        public string UserName
        {
            get { return _userName; }
            set { SetProperty(ref _userName, value); }
        }

        public string UserEmailID
        {
            get { return _userEmailID; }
            set { SetProperty(ref _userEmailID, value); }
        }

        public string UserScope
        {
            get { return _userScope; }
            set { SetProperty(ref _userScope, value); }
        }

        public ObservableCollection<MenuHeader> MenuItems { get; } = new ObservableCollection<MenuHeader>();

        public ICommand SelectMenuItemTappedCommand { get; }
        public ICommand CustomerProfileCommand { get; }
        public ICommand LogoutCommand { get; }

        public BralaRaMasterDetailPageViewModel(INavigationService navigationService, IFirebaseInitialization firebaseInitialization) : base(navigationService)
        {
            _firebaseInitialization = firebaseInitialization;
            // The order of these calls is the menu's display order. Titles are translated once
            // here, so they keep the language active at construction.
            AddMenuItem("masterMenuPage.PageTitle.Dashboard", "icon_jumpto_dashboard", "LiveDataPage");
            AddMenuItem("facilityAlerts.PageTitle.AllAlerts", "icon_alert_grey", "FacilityAlertsListPage");
            AddMenuItem("facilityLogBook.PageTitle.AllLogBook", "icon_logbook_grey", "LogbookCollectionViewPage");
            AddMenuItem("facilityMaintenance.PageTitle.AllMaintenance", "icon_maintenance_grey", "FacilityMaintenanceListPage");
            AddMenuItem("masterMenuPage.PageTitle.Settings", "icon_settings_grey", "SettingTabbedPage");
            AddMenuItem("contactUsMenuPage.label.pageTitle", "icon_contact_us_grey", "ContactUsMenuPage");
            SelectMenuItemTappedCommand = new DelegateCommand<MenuHeader>(ExecuteSelectMenuItemTappedCommand);
            CustomerProfileCommand = new DelegateCommand(async () => await NavigationService.NavigateAsync("NavigationPage/CustomerProfilePage"));
            LogoutCommand = new DelegateCommand(ExecuteLogoutCommand);
            // LoadUserData is async void, so the constructor returns before the values arrive.
            // SetProperty then raises change notifications as each value is read.
            LoadUserData();
        }

        private void AddMenuItem(string titleKey, string icon, string pageName)
        {
            var item = new MenuHeader { Title = GlobalUtils.Instance.TranslateKeyText(titleKey, LanguageResourceIds.MENUMODULE), Icon = icon };
            _menuTargets[item] = pageName;
            MenuItems.Add(item);
        }

        private async void LoadUserData()
        {
            // Exceptions from an async void method have no caller to catch them, so they are
            // handled here. If an early read throws, the later properties stay unset.
            try
            {
                UserName = await SecureStorage.GetAsync("name");
                UserEmailID = await SecureStorage.GetAsync("email");
                UserScope = await SecureStorage.GetAsync("scope");
            }
            catch (Exception ex)
            {
                RaiseException(ex.Message);
            }
        }

        private async void ExecuteSelectMenuItemTappedCommand(MenuHeader item)
        {
            // A null item, or any item not created by AddMenuItem, is ignored.
            if (item != null && _menuTargets.TryGetValue(item, out var pageName))
            {
                await NavigationService.NavigateAsync("NavigationPage/" + pageName);
            }
        }

        private async void ExecuteLogoutCommand()
        {
            try
            {
                var auth0Service = Xamarin.Forms.DependencyService.Get<IAuth0Service>();
                // If no sign-in service is registered, Get returns null and this call throws,
                // which lands in the catch. If sign-out fails, nothing is cleared and the user
                // stays signed in.
                if (!await auth0Service.LogoutAsync())
                {
                    await DisplayAlert(GlobalUtils.Instance.TranslateKeyText("Misc.LogoutFailed", LanguageResourceIds.DASHBOARDMODULE),
                                       GlobalUtils.Instance.TranslateKeyText("Misc.SomethingWentWrong", LanguageResourceIds.DASHBOARDMODULE),
                                       GlobalUtils.Instance.TranslateKeyText("Misc.Ok", LanguageResourceIds.DASHBOARDMODULE));
                    return;
                }
                // This flag is written as soon as sign-out succeeds, before ClearCredentials runs.
                await SecureStorage.SetAsync("IsLoggedIn", "false");
                if (!auth0Service.ClearCredentials())
                {
                    await DisplayAlert(GlobalUtils.Instance.TranslateKeyText("Misc.Error", LanguageResourceIds.DASHBOARDMODULE),
                                       GlobalUtils.Instance.TranslateKeyText("Misc.SomethingWentWrong", LanguageResourceIds.DASHBOARDMODULE),
                                       GlobalUtils.Instance.TranslateKeyText("Misc.Ok", LanguageResourceIds.DASHBOARDMODULE));
                    return;
                }
                // The leading slash resets the navigation stack with the login page as its root.
                // The stored keys are removed only after this navigation.
                await NavigationService.NavigateAsync("/LoginPage");
                // SecureStorage.Remove returns false for a key that is not present, so absent keys
                // are harmless.
                foreach (var key in new[] { "email", "scope", "email_verified", "given_name", "name", "updated_at", "sub", "fcmToken" })
                {
                    SecureStorage.Remove(key);
                }
                await _firebaseInitialization.UnScubscribe();
            }
            catch (Exception ex)
            {
                RaiseException(ex.Message);
            }
            finally
            {
                // This runs on every exit path, including the early returns after an alert and the
                // exception path.
                LoaderPageHandler.Instance.StopLoader();
            }
        }
    }
}
