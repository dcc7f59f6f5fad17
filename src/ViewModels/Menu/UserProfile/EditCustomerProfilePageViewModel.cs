/*
 * Backs the profile edit form. It loads the country list from an embedded JSON resource, fills the
 * form from the profile held in StorageContainer, and on every navigation to the page reloads the
 * profile from the backend through APIController and refreshes some SecureStorage entries. Edits
 * to the first name, email, phone number, ISD code or country run ValidateMandatoryFields, which
 * enables Save only for a non-blank first name and a 7 to 15 digit phone number. SaveCommand
 * copies the form into the held profile object and sends it with the customer and user ids read
 * from SecureStorage.
 */
using BralaRa.Common.Core;
using BralaRa.Common.SharedResources;
using BralaRa.Common.Utilities;
using BralaRa.Model;
using BralaRa.Pages.Menu.UserProfile;
using BralaRa.Services;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace BralaRa.ViewModels.Menu.UserProfile
{
    public class EditCustomerProfilePageViewModel : VMBase
    {
        #region Fields 

        /// <summary>
        /// Taken from StorageContainer at construction and replaced by the backend copy on each
        /// navigation to the page. Saving writes the form into whichever object is current.
        /// </summary>
        private UserProfileModel userProfile;
        private INavigationService _navigationService;
        private string _firstName;
        private string _lastName;
        private string _email;
        private string _countryCode;
        private string _phoneDetails;
        private Countrycode _selectedCountry;
        private string _phoneNumber;
        private string _isdCode;
        private List<Countrycode> _countryList;
        private bool _enableSaveButton;
        #endregion

        #region Commands
        public DelegateCommand SaveCommand { get; }
        #endregion

        #region Properties
        /// <summary>
        /// Raises a notice and runs validation on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public string FirstName
        {
            get => _firstName;
            set
            {
                _firstName = value;
                RaisePropertyChanged("FirstName");
                ValidateMandatoryFields();
            }
        }
        /// <summary>
        /// Not part of validation, so an empty last name does not disable Save.
        /// </summary>
        public string LastName
        {
            get => _lastName;
            set
            {
                _lastName = value;
                RaisePropertyChanged("LastName");
            }
        }
        /// <summary>
        /// ValidateMandatoryFields checks only the first name and the phone, so the email's content
        /// has no effect on Save.
        /// </summary>
        public string Email
        {
            get => _email;
            set
            {
                if (_email != value)
                {
                    _email = value;
                    RaisePropertyChanged("Email");
                    ValidateMandatoryFields();
                }
            }
        }
        /// <summary>
        /// ChangeCountryCodeProperty overwrites this whenever SelectedCountry changes, and sets it
        /// to null when the selection changes to null.
        /// </summary>
        public string CountryCode
        {
            get => _countryCode;
            set
            {
                if (_countryCode != value)
                {
                    _countryCode = value;
                    RaisePropertyChanged("CountryCode");
                }
            }
        }

        /// <summary>
        /// A display summary built at load as ISD code, a space, then the number, for example "+1
        /// 5551234567". Later edits to IsdCode or PhoneNumber do not rebuild it.
        /// </summary>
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
        public Countrycode SelectedCountry
        {
            get => _selectedCountry;
            set
            {
                if (_selectedCountry != value)
                {
                    _selectedCountry = value;
                    RaisePropertyChanged("SelectedCountry");
                    // Every new selection overwrites CountryCode with the country's code, e.g. "US".
                    ChangeCountryCodeProperty();
                    ValidateMandatoryFields();
                }
            }
        }

        public string PhoneNumber
        {
            get => _phoneNumber;
            set
            {
                _phoneNumber = value;
                RaisePropertyChanged("PhoneNumber");
                ValidateMandatoryFields();
            }
        }
        /// <summary>
        /// Runs validation, although the ISD code itself is not checked. When a country is
        /// selected, saving takes the ISD code from SelectedCountry instead of from this property.
        /// </summary>
        public string IsdCode
        {
            get => _isdCode;
            set
            {
                _isdCode = value;
                RaisePropertyChanged("IsdCode");
                ValidateMandatoryFields();
            }
        }

        public List<Countrycode> CountryList
        {
            get => _countryList;
            set
            {
                if (_countryList != value)
                {
                    _countryList = value;
                    RaisePropertyChanged("CountryList");
                }
            }
        }

        public bool EnableSaveButton
        {
            get => _enableSaveButton;
            set
            {
                _enableSaveButton = value;
                RaisePropertyChanged("EnableSaveButton");
            }
        }

        #endregion

        #region Constructors
        public EditCustomerProfilePageViewModel(INavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;

            // Runs first because GetUserDataData looks up the profile's country in CountryList.
            GetAllCountryCodes();
            GetUserDataData();
            // Created after the form is filled, with no can-execute check. Whether saving is
            // allowed is held separately in EnableSaveButton.
            SaveCommand = new DelegateCommand(SaveCommandExcecuted);
        }
        #endregion

        #region Methods
        private void ChangeCountryCodeProperty()
        {
            CountryCode = SelectedCountry?.code;
        }

        /// <summary>
        /// Fills the form from the profile held in StorageContainer, with no network call. If no
        /// profile is held, the fields stay null and Save stays disabled, since EnableSaveButton
        /// starts as false.
        /// </summary>
        private void GetUserDataData()
        {
            userProfile = StorageContainer.Instance.UserProfile;
            if (userProfile != null)
            {
                // Setting FirstName runs validation while PhoneNumber is still null, so Save stays
                // off until PhoneNumber is assigned a few lines below.
                FirstName = userProfile.Name;
                LastName = userProfile.FamilyName;
                Email = userProfile.Email;
                PhoneNumber = userProfile.PhoneNumber;
                IsdCode = userProfile.IsdCode;
                CountryCode = userProfile.CountryCode;
                PhoneDetails = "" + IsdCode + " " + PhoneNumber;
                // The selection is made last because its setter replaces the CountryCode set above
                // with the matched code. A match needs both code and phonecode to agree.
                SelectedCountry = CountryList.Find(x => ((x.code == userProfile.CountryCode) && (x.phonecode == userProfile.IsdCode)));
            }
        }

        /// <summary>
        /// Declared async void and started from SaveCommandExcecuted without being awaited, so all
        /// errors are handled in its catch and the loader is always stopped in its finally.
        /// </summary>
        private async void UpdateProfileSettings()
        {
            try
            {
                LoaderPageHandler.Instance.StartLoader("");
                string xcloudCustomerId = await SecureStorage.GetAsync("XCloudCustomerId");
                string xCloudUserId = await SecureStorage.GetAsync("sub");
                // Drops the first six characters of the stored value to get the user id. A null
                // value stays null and leads to the generic error alert.
                xCloudUserId = xCloudUserId?.Substring(6);

                if (!string.IsNullOrEmpty(xcloudCustomerId) && !string.IsNullOrEmpty(xCloudUserId))
                {
                    userProfile.Name = FirstName;
                    userProfile.FamilyName = LastName;
                    userProfile.Email = Email;
                    userProfile.PhoneNumber = PhoneNumber;
                    // Country and ISD codes come from SelectedCountry; with none selected (the
                    // profile's country is not in the list) the profile keeps its own.
                    userProfile.CountryCode = SelectedCountry?.code ?? userProfile.CountryCode;
                    userProfile.IsdCode = SelectedCountry?.phonecode ?? userProfile.IsdCode;
                    // The stripped user id is written into both Id and UpdatedBy before the
                    // profile is sent.
                    userProfile.Id = xCloudUserId;
                    userProfile.UpdatedBy = xCloudUserId;
                    userProfile.RoleName = userProfile.RoleName;
                    // Success and failure each show their own translated alert, and the held
                    // profile keeps the edited values either way.
                    bool isUserProfileUpdated = await APIController.Instance.UpdateProfileSettingsAsync(xcloudCustomerId, xCloudUserId, userProfile);
                    if (isUserProfileUpdated)
                    {
                        await DisplayAlert(GlobalUtils.Instance.TranslateKeyText("Misc.Successful", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), GlobalUtils.Instance.TranslateKeyText("userProfileEdit.Info.ProfileUpdateSuccess", GlobalVariables.LanguageResourceIds.MENUMODULE), GlobalUtils.Instance.TranslateKeyText("Misc.Ok", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
                    }
                    else
                    {
                        await DisplayAlert(GlobalUtils.Instance.TranslateKeyText("Misc.Error", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), GlobalUtils.Instance.TranslateKeyText("userProfileEdit.Info.ProfileUpdateFail", GlobalVariables.LanguageResourceIds.MENUMODULE), GlobalUtils.Instance.TranslateKeyText("Misc.Ok", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
                    }

                }
                else
                {
                    // Reached when either id is empty, and in that case the held profile is not
                    // changed.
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
        private void SaveCommandExcecuted()
        {
            UpdateProfileSettings();

        }
        /// <summary>
        /// Reads the same embedded country resource as the notification settings screen, found
        /// through the assembly that holds EditCustomerProfilePage, and gives each entry a picker
        /// label such as "US (+1)".
        /// </summary>
        private void GetAllCountryCodes()
        {
            string jsonFileName = "Common.SharedResources.CountryCodes.json";
            CountryCodeList countryCodes = new CountryCodeList();


            var assembly = typeof(EditCustomerProfilePage).GetTypeInfo().Assembly;
            Stream stream = assembly.GetManifestResourceStream($"{assembly.GetName().Name}." + jsonFileName);
            if (stream != null)
            {
                using (var reader = new System.IO.StreamReader(stream))
                {
                    countryCodes = Newtonsoft.Json.JsonConvert.DeserializeObject<CountryCodeList>(reader.ReadToEnd());

                }
                // Written to the backing field, which raises no change notice.
                _countryList = countryCodes.countrycodes;
            }
            foreach (var item in this.CountryList)
            {
                item.CodeWithPhoneCode = item.code + " (" + item.phonecode + ")";
            }
        }
        /// <summary>
        /// For example, FirstName "Ana" with PhoneNumber "5551234567" enables Save, while a blank
        /// name or "555 1234", which contains a space, disables it.
        /// </summary>
        private void ValidateMandatoryFields()
        {
            // The pattern accepts any text that is not entirely whitespace.
            bool isValidFirstName = VerifyStringRegexMatch(FirstName,@"^(?!\s*$).+");
            bool isValidPhoneNumber = VerifyStringRegexMatch(PhoneNumber, @"^[0-9]{7,15}$");

            if (isValidFirstName && isValidPhoneNumber)
            {
                EnableSaveButton = true;
            }
            else
            {
                EnableSaveButton = false;
            }
        }

        /// <summary>
        /// Refreshes the form from the backend. Empty ids show a generic error alert, and a null
        /// profile leaves the form as it was.
        /// </summary>
        private async Task GetUserDetailsFromBackend()
        {
            try
            {
                LoaderPageHandler.Instance.StartLoader("");
                string xcloudCustomerId = await SecureStorage.GetAsync("XCloudCustomerId");
                string xCloudUserId = await SecureStorage.GetAsync("sub");
                xCloudUserId = xCloudUserId?.Substring(6);

                if (!string.IsNullOrEmpty(xcloudCustomerId) && !string.IsNullOrEmpty(xCloudUserId))
                {
                    // Replaces the held profile, so a later save sends this backend copy with the
                    // form edits applied.
                    userProfile = await APIController.Instance.GetProfileSettingsResponseAsync(xcloudCustomerId, xCloudUserId);

                    if (userProfile != null)
                    {

                        FirstName = userProfile.Name;
                        LastName = userProfile.FamilyName;
                        Email = userProfile.Email;
                        PhoneNumber = userProfile.PhoneNumber;
                        IsdCode = userProfile.IsdCode;
                        CountryCode = userProfile.CountryCode;
                        PhoneDetails = "" + IsdCode + " " + PhoneNumber;
                        // If the fetched country is not in the list and a country was selected
                        // before, the selection becomes null and its setter sets CountryCode to
                        // null, so the storage writes below are skipped.
                        SelectedCountry = CountryList.Find(x => ((x.code == userProfile.CountryCode) && (x.phonecode == userProfile.IsdCode)));

                        // Only the name is written back every time. The other three entries are
                        // written only when the family name, the phone number and the country code
                        // are all non-empty.
                        await SecureStorage.SetAsync("name", userProfile.Name);

                        if (!string.IsNullOrEmpty(userProfile.FamilyName) && !string.IsNullOrEmpty(PhoneNumber) && !string.IsNullOrEmpty(CountryCode))
                        {
                            await SecureStorage.SetAsync("family_name", userProfile.FamilyName);

                            await SecureStorage.SetAsync("PhoneNumber", PhoneNumber);
                            await SecureStorage.SetAsync("CountryCode", CountryCode);
                        }

                    }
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
        /// Whitespace-only input fails before the pattern runs, which is what rejects a blank first
        /// name. A match that takes longer than 250 ms also returns false.
        /// </summary>
        private bool VerifyStringRegexMatch(string strIn, string REGEX)
        {
            if (String.IsNullOrWhiteSpace(strIn))
            {
                return false;

            }

            try
            {
                return Regex.IsMatch(strIn, REGEX,
                    RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
            }
            catch (RegexMatchTimeoutException)
            {
                return false;
            }
        }
        /// <summary>
        /// The reload runs on the main thread, where the form's bound values are set, and is not
        /// awaited, so navigation completes at once and the form shows cached values until it
        /// returns. Errors are handled inside GetUserDetailsFromBackend.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            //MAKING THIS CALL TO GET UPDATED DETAILS EACH TIME THE PAGE IS OPENED
            Device.BeginInvokeOnMainThread(async () =>
              {
                  await GetUserDetailsFromBackend();
              });

        }
        #endregion

    }
}
