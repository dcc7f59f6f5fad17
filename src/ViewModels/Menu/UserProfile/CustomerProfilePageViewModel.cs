using BralaRa.Common.Core;
using BralaRa.Common.SharedResources;
using BralaRa.Common.Utilities;
using BralaRa.Model;
using BralaRa.Services;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace BralaRa.ViewModels.Menu.UserProfile
{
    /// <summary>
    /// Name, e-mail and phone of the signed-in user. The profile is read from the backend each
    /// time the page is shown and kept in StorageContainer, where the edit page starts from it.
    /// </summary>
    public class CustomerProfilePageViewModel : VMBase
    {
        #region Fields
        private INavigationService _navigationService;
        private string _name;
        private string _email;
        private string _phoneDetails;
        #endregion

        #region Commands
        public DelegateCommand EditUserTappedCommand { get; }
        #endregion

        #region Properties
        public string Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged("Name");
                }
            }
        }

        public string Email
        {
            get => _email;
            set
            {
                if (_email != value)
                {
                    _email = value;
                    RaisePropertyChanged("Email");
                }
            }
        }

        public string PhoneDetails
        {
            get => _phoneDetails;
            set
            {
                if (_phoneDetails != value)
                {
                    _phoneDetails = value;
                    RaisePropertyChanged("PhoneDetails");
                }
            }
        }
        #endregion

        #region Constructors
        public CustomerProfilePageViewModel(INavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;
            EditUserTappedCommand = new DelegateCommand(EditUserTappedCommandExcecuted);
        }
        #endregion

        #region Methods
        private async void EditUserTappedCommandExcecuted()
        {
            await _navigationService.NavigateAsync("EditCustomerProfilePage");
        }

        private void BindUserProfile(UserProfileModel userProfile)
        {
            // First and family name as one line, e.g. "Anna" and "Berger" give "Anna Berger".
            Name = (userProfile.Name + " " + userProfile.FamilyName).Trim();
            Email = userProfile.Email;
            // The same formula as the edit page: IsdCode "+44" and PhoneNumber "7000000" give
            // "+44 7000000".
            PhoneDetails = "" + userProfile.IsdCode + " " + userProfile.PhoneNumber;
        }

        /// <summary>
        /// Loads the profile from the backend, shows it and keeps it for the edit page.
        /// </summary>
        private async Task GetUserDetailsFromBackend()
        {
            try
            {
                LoaderPageHandler.Instance.StartLoader(GlobalUtils.Instance.TranslateKeyText("Misc.Loader.LoadingText", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
                string xcloudCustomerId = await SecureStorage.GetAsync("XCloudCustomerId");
                string xCloudUserId = await SecureStorage.GetAsync("sub");
                // Drops the first six characters of the stored "sub" value ("auth0|"), as the
                // edit page does.
                xCloudUserId = xCloudUserId?.Substring(6);

                UserProfileModel userProfile = null;
                if (!string.IsNullOrEmpty(xcloudCustomerId) && !string.IsNullOrEmpty(xCloudUserId))
                {
                    userProfile = await APIController.Instance.GetProfileSettingsResponseAsync(xcloudCustomerId, xCloudUserId);
                }

                if (userProfile != null)
                {
                    StorageContainer.Instance.UserProfile = userProfile;
                    BindUserProfile(userProfile);
                }
                else
                {
                    await DisplayAlert(GlobalUtils.Instance.TranslateKeyText("Misc.Error", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), GlobalUtils.Instance.TranslateKeyText("Misc.SomethingWentWrong", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), GlobalUtils.Instance.TranslateKeyText("Misc.Ok", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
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
        /// Runs on the first show and on the return from the edit page, so a saved change shows.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            _ = GetUserDetailsFromBackend();
        }
        #endregion
    }
}
