/*
 * Drives sign-in: ExecuteLoginCommand checks connectivity, runs the Auth0 login, then routes the
 * user by outcome. A scope without the customer role leads to the not-allowed page and an inactive
 * customer to the inactive page. Otherwise the customer id is stored, IsLoggedIn is set, the
 * device's FCM token is registered with the server and the app resets to the live data page.
 * fcmToken and userId are fields because ExecuteLoginCommand must fill them before
 * RegisterFCMTokenFromServer reads them.
 */
using BralaRa.Common.DependencyInjection;
using BralaRa.Common.Utilities;
using BralaRa.Model;
using BralaRa.Services;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using static BralaRa.Common.Core.GlobalVariables;

namespace BralaRa.ViewModels.Login
{
   public class LoginPageViewModel:VMBase
    {
        #region Private

        INavigationService _navigationService;

        private string fcmToken = string.Empty;
        private string userId = string.Empty;
        #endregion

        #region  Commands

        private ICommand _loginCommand;
        public ICommand LoginCommand
        {
            get { return _loginCommand ?? (_loginCommand = new Xamarin.Forms.Command(() => { ExecuteLoginCommand(); })); }
        }


        #endregion

        #region Constructor

        public LoginPageViewModel(INavigationService navigationService
            ) : base(navigationService)
        {
            _navigationService = navigationService;
        }


        #endregion

        #region Private
        /// <summary>
        /// async void behind a command: every exception goes to RaiseException and finally stops
        /// the loader, so both early returns also clear it.
        /// </summary>
        private async void ExecuteLoginCommand()
        {
            try
            {

                // Offline, no login is attempted; only the offline message is shown.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    LoaderPageHandler.Instance.StartLoader(GlobalUtils.Instance.TranslateKeyText("Misc.Loader.Logging", LanguageResourceIds.DASHBOARDMODULE));
                    var loginResult = await Xamarin.Forms.DependencyService.Get<IAuth0Service>().LoginAsync();

                    // A null or error result just stops the loader without any message.
                    if (loginResult != null && !loginResult.IsError)
                    {
                        // Case-insensitive substring test: a Scope of "openid xcpcuser" passes. A
                        // null Scope throws and ends in RaiseException.
                        if (!loginResult.Scope.ToUpper().Contains("XCPCUSER"))
                        {
                            // Opened modally without animation; IsLoggedIn is never set to "true"
                            // on this path.
                            await _navigationService.NavigateAsync("CustomerNotAllowedPage",null,true,false);
                            return;
                        }
                        else
                        {

                            LoaderPageHandler.Instance.StartLoader(GlobalUtils.Instance.TranslateKeyText("Misc.Login.SettingProfile", LanguageResourceIds.DASHBOARDMODULE));
                            // Checked before any customer data or the IsLoggedIn flag is stored,
                            // so an inactive customer leaves no logged-in state behind.
                            if(!(await APIController.Instance.VerifyIsCustomerActive()))
                            {
                                await _navigationService.NavigateAsync("CustomerInactivePage",null,true,false);
                                return;
                            }
                            // The customer id is stored only when non-null and non-empty; a
                            // failure inside GetCustomerId shows an alert but login continues.
                            if (loginResult.XCloudCustomerId != null)
                            {
                                if(loginResult.XCloudCustomerId.Length>0)
                                {
                                    await SecureStorage.SetAsync("XCloudCustomerId", loginResult.XCloudCustomerId);
                                    await GetCustomerId(loginResult.XCloudCustomerId);
                                }
                                
                            }
                            await SecureStorage.SetAsync("IsLoggedIn", "true");

                            fcmToken = await SecureStorage.GetAsync("fcmToken");
                            // The user id kept is "sub" without its first six characters, e.g.
                            // "abcdef42" gives "42"; a missing "sub" leaves userId null.
                            var UserId = await SecureStorage.GetAsync("sub");

                            if (userId != null)
                                userId = UserId != null ? UserId.Substring(6) : null;

                            // Registration failure is reported but does not block navigation.
                            if (!(await RegisterFCMTokenFromServer()))
                                await DisplayAlert(GlobalUtils.Instance.TranslateKeyText("Misc.DeviceRegistration", LanguageResourceIds.DASHBOARDMODULE),
                                                 GlobalUtils.Instance.TranslateKeyText("Misc.SomethingWentWrong", LanguageResourceIds.DASHBOARDMODULE),
                                                 GlobalUtils.Instance.TranslateKeyText("Misc.Ok", LanguageResourceIds.DASHBOARDMODULE));

                            // The leading slash makes Prism replace the navigation stack, so back
                            // cannot return to the login page.
                            await _navigationService.NavigateAsync("/BralaRaMasterDetailPage/NavigationPage/LiveDataPage");
                        }
                    }
                    else
                    {
                        LoaderPageHandler.Instance.StopLoader();

                    }
                }
                else
                {
                    GlobalUtils.Instance.ShowOfflineMessage(GlobalUtils.Instance.TranslateKeyText("Misc.Internet.NoInternet", LanguageResourceIds.DASHBOARDMODULE), 2);

                }


            }
            catch (Exception ex)
            {
                RaiseException(ex.Message);
            }
            finally
            {
                LoaderPageHandler.Instance.StopLoader();
            }

        }

        /// <summary>
        /// Reads the fcmToken and userId fields filled just before by ExecuteLoginCommand and sends
        /// a fresh active mapping with Id 0, returning the API's success flag.
        /// </summary>
        private async Task<bool> RegisterFCMTokenFromServer()
        {
            DeviceMapping deviceMapping = new DeviceMapping
            {
                DeviceId = fcmToken,
                FailureCount = 0,
                Id = 0,
                IsActive = true,
                UserId = userId
            };
            return await BralaRa.Services.APIController.Instance.DeviceMappingAsync(deviceMapping);
        }

        /// <summary>
        /// Returns nothing: a false result from the save only shows the device-registration alert,
        /// and the caller carries on.
        /// </summary>
        private async Task GetCustomerId(string xCloudCustomerId)
        {
            if (await BralaRa.Services.APIController.Instance.SaveCustomerIdToSecureStorageAsync(xCloudCustomerId) == false)
            {
                await DisplayAlert(GlobalUtils.Instance.TranslateKeyText("Misc.DeviceRegistration", LanguageResourceIds.DASHBOARDMODULE), GlobalUtils.Instance.TranslateKeyText("Misc.SomethingWentWrong", LanguageResourceIds.DASHBOARDMODULE), GlobalUtils.Instance.TranslateKeyText("Misc.Ok", LanguageResourceIds.DASHBOARDMODULE));
            }
        }



        #endregion
        #region Base

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
            // Leaving the page stops the loader the login flow started.
            LoaderPageHandler.Instance.StopLoader();
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            
        }
        #endregion
    }
}
