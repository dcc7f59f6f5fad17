/*
 * Backs the page a customer sees when login finds the account inactive, offering only logout.
 * LogoutCommand runs ExecuteLogoutCommand, which logs out through the Auth0 service from
 * DependencyService and reads the stored subject id. It then marks the session logged out, clears
 * credentials and navigates to the login page. Last, it deletes the cached profile keys and
 * unsubscribes from Firebase. Failures end in RaiseException or a translated alert, and the loader
 * is stopped after logout and on arrival at the page.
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
using Xamarin.Forms;

namespace BralaRa.ViewModels.Login
{
    public class CustomerInactivePageViewModel : VMBase
    {
        #region Private

        IFirebaseInitialization firebaseInitialization;

        private string fcmToken = string.Empty;
        private string userId = string.Empty;
        #endregion

        #region  Commands

        private ICommand _logoutCommand;
        public ICommand LogoutCommand
        {
            // Built on first read and reused afterwards; the lambda discards the async void call,
            // so all error handling lives inside ExecuteLogoutCommand.
            get { return _logoutCommand ?? (_logoutCommand = new Xamarin.Forms.Command(() => { ExecuteLogoutCommand(); })); }
        }

        #endregion

        #region Constructor

        public CustomerInactivePageViewModel(INavigationService navigationService, IFirebaseInitialization _firebaseInitialization
            ) : base(navigationService)
        {
            firebaseInitialization = _firebaseInitialization;
        }

        #endregion

        #region Private
        /// <summary>
        /// The outer catch reports any exception, such as one from LogoutAsync, through
        /// RaiseException, and finally stops the loader on every path.
        /// </summary>
        private async void ExecuteLogoutCommand()
        {
            try
            {


                var logoutResult = await Xamarin.Forms.DependencyService.Get<IAuth0Service>().LogoutAsync();

                if (logoutResult)
                {
                    fcmToken = await SecureStorage.GetAsync("fcmToken");
                    // The subject id keeps only what follows its first six characters, e.g.
                    // "abcdef42" gives "42"; a shorter value throws and the inner catch reports
                    // it.
                    var UserId = await SecureStorage.GetAsync("sub");
                    try
                    {
                        // Without a stored "sub", nothing is cleared and the generic error alert
                        // is shown.
                        if (UserId != null)
                        {
                            userId = UserId.Substring(6);


                            // Written before ClearCredentials; if that returns false no alert
                            // follows, yet IsLoggedIn already reads "false" while the profile keys
                            // stay.
                            await SecureStorage.SetAsync("IsLoggedIn", "false");
                            if (Xamarin.Forms.DependencyService.Get<IAuth0Service>().ClearCredentials())
                            {
                                // Navigation happens before key removal and unsubscribe; if
                                // unsubscribe throws, the profile keys are already removed.
                                await NavigationService.NavigateAsync("LoginPage");

                                SecureStorage.Remove("email");
                                SecureStorage.Remove("scope");
                                SecureStorage.Remove("email_verified");
                                SecureStorage.Remove("given_name");
                                SecureStorage.Remove("name");
                                SecureStorage.Remove("updated_at");
                                SecureStorage.Remove("sub");
                                SecureStorage.Remove("fcmToken");
                                await firebaseInitialization.UnScubscribe();
                            }
                        }

                        else
                            await DisplayAlert(GlobalUtils.Instance.TranslateKeyText("Misc.Error", LanguageResourceIds.DASHBOARDMODULE),
                                         GlobalUtils.Instance.TranslateKeyText("Misc.SomethingWentWrong", LanguageResourceIds.DASHBOARDMODULE),
                                         GlobalUtils.Instance.TranslateKeyText("Misc.Ok", LanguageResourceIds.DASHBOARDMODULE));
                    }
                    catch (Exception ex)
                    {
                        RaiseException(ex.Message);
                    }
                }
                else
                {
                    // LogoutAsync returned false, so storage is left untouched.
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
            // Stops a loader left running by the previous page, such as the one the login flow
            // starts before it navigates here.
            LoaderPageHandler.Instance.StopLoader();
        }
        #endregion
    }
}
