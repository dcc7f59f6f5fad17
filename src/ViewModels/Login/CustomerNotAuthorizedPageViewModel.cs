/*
 * Backs a page that shows the signed-in user's stored email and lets the user log out; its logic
 * matches the not-allowed page view model. The constructor fires an unawaited read of "email"
 * whose result arrives later through UserEmailId's change notification. Logout starts with the
 * Auth0 service, then sets the IsLoggedIn flag, clears credentials and navigates to the login
 * page. It finishes by deleting the cached profile keys and unsubscribing from Firebase. Each
 * failure ends in an alert or RaiseException, and the loader is stopped afterwards.
 */
using BralaRa.Common.DependencyInjection;
using BralaRa.Common.Utilities;
using BralaRa.Model;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using static BralaRa.Common.Core.GlobalVariables;
using Xamarin.Essentials;
using System.Windows.Input;

namespace BralaRa.ViewModels.Login
{
    public class CustomerNotAuthorizedPageViewModel : VMBase
    {
        #region Private

        IFirebaseInitialization _firebaseInitialization;
        private INavigationService _navigationService;

        private string _userEmailId;
        private string fcmToken = string.Empty;
        private string userId = string.Empty;
        #endregion

        #region Public Properties
        /// <summary>
        /// Bound to the view; the equality check suppresses PropertyChanged when the same email is
        /// set again.
        /// </summary>
        public string UserEmailId
        {
            get { return _userEmailId; }
            set
            {
                if (_userEmailId != value)
                {
                    _userEmailId = value;
                    RaisePropertyChanged("UserEmailId");
                }
            }
        }


        #endregion

        #region  Commands

        private ICommand _logoutCommand;
        public ICommand LogoutCommand
        {
            // Lazily created and cached; Command wraps the async void method without awaiting it.
            get { return _logoutCommand ?? (_logoutCommand = new Xamarin.Forms.Command(() => { ExecuteLogoutCommand(); })); }
        }

        #endregion

        #region Constructor

        public CustomerNotAuthorizedPageViewModel(INavigationService navigationService, IFirebaseInitialization firebaseInitialization
            ) : base(navigationService)
        {
            _navigationService = navigationService;
            _firebaseInitialization = firebaseInitialization;
            // Fire-and-forget: UserEmailId stays null until SecureStorage answers, and stays null
            // if no email is stored.
            GetUserData();
        }

        #endregion

        #region Private


        private async void GetUserData()
        {
            UserEmailId = await SecureStorage.GetAsync("email");
        }

        /// <summary>
        /// Control returns to the command at the first await; errors cannot propagate to the
        /// caller, so both catch blocks report them and finally stops the loader.
        /// </summary>
        private async void ExecuteLogoutCommand()
        {
            try
            {


                // The Auth0 implementation is looked up from DependencyService on each call rather
                // than injected.
                var logoutResult = await Xamarin.Forms.DependencyService.Get<IAuth0Service>().LogoutAsync();

                if (logoutResult)
                {
                    fcmToken = await SecureStorage.GetAsync("fcmToken");
                    try
                    {
                        // Marked logged out before credentials are cleared; when ClearCredentials
                        // fails, the error alert follows and the stored profile keys remain.
                        await SecureStorage.SetAsync("IsLoggedIn", "false");
                        if (Xamarin.Forms.DependencyService.Get<IAuth0Service>().ClearCredentials())
                        {
                            // Unsubscribe runs after navigation and the key removals, so if it
                            // throws, the keys are gone all the same.
                            await _navigationService.NavigateAsync("LoginPage");

                            SecureStorage.Remove("email");
                            SecureStorage.Remove("scope");
                            SecureStorage.Remove("email_verified");
                            SecureStorage.Remove("given_name");
                            SecureStorage.Remove("name");
                            SecureStorage.Remove("updated_at");
                            SecureStorage.Remove("sub");
                            SecureStorage.Remove("fcmToken");
                            await _firebaseInitialization.UnScubscribe();
                         }
                        else
                            await DisplayAlert(GlobalUtils.Instance.TranslateKeyText("Misc.Error", LanguageResourceIds.DASHBOARDMODULE),
                                         GlobalUtils.Instance.TranslateKeyText("Misc.SomethingWentWrong", LanguageResourceIds.DASHBOARDMODULE),
                                         GlobalUtils.Instance.TranslateKeyText("Misc.Ok", LanguageResourceIds.DASHBOARDMODULE));
                    }
                    catch (Exception ex)
                    {
                        // Errors after a successful logout, from storage, navigation or
                        // unsubscribe, are reported here.
                        RaiseException(ex.Message);
                    }
                }
                else
                {
                    // A false logout result changes no stored state.
                    await DisplayAlert(GlobalUtils.Instance.TranslateKeyText("Misc.LogoutFailed", LanguageResourceIds.DASHBOARDMODULE),
                                            GlobalUtils.Instance.TranslateKeyText("Misc.SomethingWentWrong", LanguageResourceIds.DASHBOARDMODULE),
                                            GlobalUtils.Instance.TranslateKeyText("Misc.Ok", LanguageResourceIds.DASHBOARDMODULE));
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

        #endregion
        #region Base

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Clears a loader that may still be visible from the page that navigated here.
            LoaderPageHandler.Instance.StopLoader();
        }
        #endregion
    }
}
