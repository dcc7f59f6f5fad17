/*
 * Backs the page a user reaches when the granted scope lacks the required customer role, showing
 * the stored email and offering logout. The constructor starts an email read from SecureStorage
 * that finishes after construction and updates UserEmailId through its change notification.
 * LogoutCommand runs ExecuteLogoutCommand. That method logs out through Auth0, sets IsLoggedIn to
 * "false", clears credentials and navigates to the login page. It then removes the cached profile
 * keys and unsubscribes from Firebase. Every failure is reported by alert or RaiseException, and
 * the loader is stopped at the end.
 */
using BralaRa.Common.DependencyInjection;
using BralaRa.Common.Utilities;
using BralaRa.Model;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using static BralaRa.Common.Core.GlobalVariables;
using System.Windows.Input;
using Xamarin.Forms;
using BralaRa.Common.Core;

namespace BralaRa.ViewModels.Login
{
    public class CustomerNotAllowedPageViewModel :VMBase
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
        /// Raises PropertyChanged only when the value changes; null when SecureStorage holds no
        /// "email" key.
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
            // Created once on first access; the lambda does not await the async void method, which
            // handles its own errors.
            get { return _logoutCommand ?? (_logoutCommand = new Xamarin.Forms.Command(() => { ExecuteLogoutCommand(); })); }
        }

        #endregion

        #region Constructor

        public CustomerNotAllowedPageViewModel(INavigationService navigationService, IFirebaseInitialization firebaseInitialization
            ) : base(navigationService)
        {
            _navigationService = navigationService;
            _firebaseInitialization = firebaseInitialization;
            // Not awaited: the constructor returns before the email is read, so UserEmailId is
            // briefly null.
            GetUserData();
        }

        #endregion

        #region Private


        private async void GetUserData()
        {
            UserEmailId = await SecureStorage.GetAsync("email");
        }

        private async void ExecuteLogoutCommand()
        {
            try
            {


                // Any throw here, from the service lookup or the logout call, reaches the outer
                // catch; the finally still stops the loader.
                var logoutResult = await Xamarin.Forms.DependencyService.Get<IAuth0Service>().LogoutAsync();

                if (logoutResult)
                {
                       fcmToken = await SecureStorage.GetAsync("fcmToken");

                    
                    try
                    {

                        // Set before ClearCredentials runs, so a false result leaves the flag at
                        // "false" with the profile keys still stored, and the generic error alert
                        // is shown.
                        await SecureStorage.SetAsync("IsLoggedIn", "false");
                        if (Xamarin.Forms.DependencyService.Get<IAuth0Service>().ClearCredentials())
                        {
                            // Navigates first and unsubscribes after the cached profile keys are
                            // removed, so an exception from UnScubscribe leaves none of them.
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
                        // Storage, navigation and unsubscribe errors stop here and are reported
                        // the same way as in the outer catch.
                        RaiseException(ex.Message);
                    }
                }
                else
                {
                    // LogoutAsync reported failure, so the session flag and stored keys are left
                    // as they were.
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
            // Stops any loader still shown when this page opens, such as the one started during
            // login.
            LoaderPageHandler.Instance.StopLoader();
        }
        #endregion
    }
}
