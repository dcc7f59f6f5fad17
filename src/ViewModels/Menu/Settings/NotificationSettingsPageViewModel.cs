/*
 * Backs the notification settings screen, which shows a fixed, all-off table of notification
 * categories and lets the user edit a secondary email and phone number with a country picker. The
 * constructor starts a loader and reads the country list from an embedded JSON resource. It then
 * starts, without awaiting, a load that reads user ids from SecureStorage, fetches the profile and
 * fills the contact fields. Each edit to the email or phone runs both regex checks, which together
 * set EnableSaveButton. SaveCommand writes the edited contact values into the fetched profile
 * object and sends it back through APIController, with alerts for values that match the primary
 * ones and for a failed update.
 */
using BralaRa.Common.Core;
using BralaRa.Common.SharedResources;
using BralaRa.Common.Utilities;
using BralaRa.Model;
using BralaRa.Pages.Menu.Settings;
using BralaRa.Services;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Application = Xamarin.Forms.Application;
using ICommand = System.Windows.Input.ICommand;

namespace BralaRa.ViewModels.Menu.Settings
{
    public class NotificationSettingsPageViewModel : VMBase
    {
        #region Fields
        /// <summary>
        /// Starts as the translated ON text while the status field starts as false.
        /// FetchStaticNotificationPreferences therefore sets the OFF text itself, because assigning
        /// false to MainNotificationStatus is then no change and would leave this text as ON.
        /// </summary>
        private string _mainNotificationText = GlobalUtils.Instance.TranslateKeyText("Misc.ON", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE);
        /// <summary>
        /// Holds the profile returned by GetProfileSettingsResponseAsync. SaveUserContactDetails
        /// edits this same object and sends it back, and it stays null if the fetch never ran or
        /// returned nothing.
        /// </summary>
        private UserProfileModel userProfile;
        private bool isUserNotificationPreferenceUpdated = false;
        /// <summary>
        /// Holds the result of the last profile update call. It starts as false, so a save that
        /// skips the update because an id is empty still ends on the failure alert.
        /// </summary>
        private bool isUserContactDetails = false;
        private bool _mainNotificationStatus;
        private string _countryCode;
        private string _isdCode;
        private string _userSecondaryPhoneNumber;
        private string _userSecondaryEmailId;
        private List<Countrycode> _countryList;
        private string _selectedCountryCode;
        private Countrycode _Selectedcountrycode;
        private Countrycode _SelectedCountry;
        private string _Displayname;
        #endregion Fields

        #region Properties


        /// <summary>
        /// Set from the SecureStorage "sub" entry with its first six characters removed, and used
        /// as the user id for both the profile fetch and the profile update.
        /// </summary>
        public string xCloudUserId { get; set; }
        /// <summary>
        /// Read from the SecureStorage "XCloudCustomerId" entry during the load.
        /// SaveUserContactDetails sends an update only when both this id and the user id are
        /// non-empty.
        /// </summary>
        public string xCloudCustomerId { get; set; }
        /// <summary>
        /// A real change also swaps MainNotificationText between the translated ON and OFF strings,
        /// so the label follows the toggle. Assigning the current value does nothing, not even a
        /// text update.
        /// </summary>
        public bool MainNotificationStatus
        {
            get => _mainNotificationStatus;
            set
            {
                if (_mainNotificationStatus != value)
                {
                    _mainNotificationStatus = value;
                    if (_mainNotificationStatus)
                    {
                        MainNotificationText = GlobalUtils.Instance.TranslateKeyText("Misc.ON", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE);
                    }
                    else
                    {
                        MainNotificationText = GlobalUtils.Instance.TranslateKeyText("Misc.OFF", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE);
                    }

                    RaisePropertyChanged("MainNotificationStatus");
                }


            }
        }
        public string MainNotificationText
        {
            get => _mainNotificationText;
            set
            {
                if (_mainNotificationText != value)
                {
                    _mainNotificationText = value;
                    RaisePropertyChanged("MainNotificationText");
                }
            }
        }
        /// <summary>
        /// Holds the profile's alternate country code as loaded. Its setter raises no change
        /// notice, and saving reads the country from SelectedCountry, not from this property.
        /// </summary>
        public string CountryCode
        {
            get => _countryCode;
            set
            {
                if (_countryCode != value)
                {
                    _countryCode = value;

                }
            }
        }
        /// <summary>
        /// Raises a change notice on every assignment, even when the value is unchanged.
        /// </summary>
        public string IsdCode
        {
            get => _isdCode;
            set
            {
                _isdCode = value;
                RaisePropertyChanged("IsdCode");
            }
        }
        public string UserSecondaryPhoneNumber
        {
            get => _userSecondaryPhoneNumber;
            set
            {
                if (_userSecondaryPhoneNumber != value)
                {
                    _userSecondaryPhoneNumber = value;
                    RaisePropertyChanged("UserSecondaryPhoneNumber");
                    // Save stays enabled only when the email is valid too.
                    VerifyValidPhoneNumberEntry();
                    if (EnableSaveButton) VerifyValidEmailIDEntry();
                }
            }
        }
        public string UserSecondaryEmailId
        {
            get => _userSecondaryEmailId;
            set
            {
                if (_userSecondaryEmailId != value)
                {
                    _userSecondaryEmailId = value;
                    RaisePropertyChanged("UserSecondaryEmailId");
                    // Mirrors the phone setter: the email is checked first, and the phone check
                    // runs only if the email check left Save enabled. For example, "a@b" fails the
                    // email check because it has no dot followed by two letters, so Save goes off
                    // and the phone check is skipped.
                    VerifyValidEmailIDEntry();
                    if (EnableSaveButton) VerifyValidPhoneNumberEntry();
                }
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
        /// <summary>
        /// Holds the picker text of the chosen country, which the SelectedCountry setter copies
        /// from CodeWithPhoneCode, for example "US (+1)".
        /// </summary>
        public string SelectedCountryCode
        {
            get => _selectedCountryCode;
            set
            {
                if (_selectedCountryCode != value)
                {
                    _selectedCountryCode = value;
                    RaisePropertyChanged("SelectedCountryCode");
                }
            }
        }
        public Countrycode Selectedcountrycode
        {
            get => _Selectedcountrycode;
            set
            {
                if (_Selectedcountrycode != value)
                {
                    _Selectedcountrycode = value;
                    RaisePropertyChanged("Selectedcountrycode");
                }
            }
        }
        public Countrycode SelectedCountry
        {
            get => _SelectedCountry;
            set
            {
                if (_SelectedCountry != value)
                {
                    _SelectedCountry = value;
                    // Keeps SelectedCountryCode in step with the selection, and a null selection
                    // sets it to null. Its change notice is raised before this property's own
                    // notice.
                    SelectedCountryCode = value?.CodeWithPhoneCode;
                    RaisePropertyChanged("SelectedCountry");

                }
            }
        }
        /// <summary>
        /// Set once, to the literal "name", in GetAllCountryCodes.
        /// </summary>
        public string Displayname
        {
            get => _Displayname;
            set
            {
                if (_Displayname != value)
                {
                    _Displayname = value;
                    RaisePropertyChanged("Displayname");
                }
            }
        }

        private ICommand _saveCommand;
        public ICommand SaveCommand
        {
            get
            {
                // Created on first read and cached. The command has no can-execute check, so it
                // runs whenever it is invoked; whether saving is allowed is held separately in
                // EnableSaveButton.
                return _saveCommand ?? (_saveCommand = new Xamarin.Forms.Command(() =>
                {
                    ExecuteSaveCommand();
                }));

            }
        }

        private NotificationData _notificationResponse;
        public NotificationData NotificationResponse
        {
            get => _notificationResponse;
            set
            {
                if (_notificationResponse != value)
                {
                    _notificationResponse = value;
                    RaisePropertyChanged("NotificationResponse");
                }
            }
        }

        private System.Collections.ObjectModel.ObservableCollection<Notification> _userNotificationPref;
        /// <summary>
        /// Replaced as a whole and never edited in place in this class.
        /// FetchStaticNotificationPreferences assigns a new collection of four rows.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<Notification> UserNotificationPref
        {
            get => _userNotificationPref;
            set
            {
                if (_userNotificationPref != value)
                {
                    _userNotificationPref = value;
                    RaisePropertyChanged("UserNotificationPref");
                }
            }
        }

        private bool _enableSaveButton;
        /// <summary>
        /// Raises a notice on every assignment, since both validators may write it one after the
        /// other during a single edit.
        /// </summary>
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

        #region Constructor

        public NotificationSettingsPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            LoaderPageHandler.Instance.StartLoader(GlobalUtils.Instance.TranslateKeyText("Misc.Loader.LoadingText", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
            // Runs synchronously before the profile load starts, because FetchUserContactDetails
            // looks up the saved country in CountryList.
            GetAllCountryCodes();
            // Discarding the task starts the load without awaiting it, so the constructor returns
            // before any data arrives. The load's own try/catch reports errors and stops the
            // loader.
            _ = GetUserPreferenceDetails();
        }

        /// <summary>
        /// Reads the user id, loads the contact details, and then resets the notification table.
        /// The loader started in the constructor is stopped here whatever the outcome.
        /// </summary>
        private async Task GetUserPreferenceDetails()
        {
            try
            {
                // If the stored value is null or empty, nothing is loaded: the contact fields and
                // the notification table stay empty and only the loader is stopped.
                xCloudUserId = await SecureStorage.GetAsync("sub");

                if (!string.IsNullOrEmpty(xCloudUserId))
                {
                    // Drops the first six characters of the stored value, and the rest is the user
                    // id. A value shorter than six characters makes Substring throw, and the catch
                    // below reports that.
                    xCloudUserId = xCloudUserId?.Substring(6);

                    // Awaited so the contact fields are filled before the table is built.
                    // FetchUserContactDetails stops the loader in its own finally, and this method
                    // stops it again in its finally.
                    await FetchUserContactDetails(xCloudUserId);
                    // The notification table does not come from the backend here. It is reset to
                    // fixed, all-off values on every load.
                    FetchStaticNotificationPreferences();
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
        /// Sets the master switch off and builds the four categories (Reminders, Threshold Alarms,
        /// Suggested Maintenance, Account) with push, email and SMS all off.
        /// </summary>
        private void FetchStaticNotificationPreferences()
        {
            MainNotificationStatus = false;
            MainNotificationText = GlobalUtils.Instance.TranslateKeyText("Misc.OFF", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE);
            UserNotificationPref = new System.Collections.ObjectModel.ObservableCollection<Notification>()
            {
                new Notification(){ NotifyLevelTitle="Reminders", Push = false, Email = false, Sms = false},
                new Notification(){ NotifyLevelTitle="Threshold Alarms", Push = false, Email = false, Sms = false},
                new Notification(){ NotifyLevelTitle="Suggested Maintenance", Push = false, Email = false, Sms = false},
                new Notification(){ NotifyLevelTitle="Account", Push = false, Email = false, Sms = false}
            };
        }

        /// <summary>
        /// Fetches the profile for the customer id read here and the given user id, then copies its
        /// alternate email, phone, ISD code and country into the bound properties.
        /// </summary>
        private async Task FetchUserContactDetails(string xCloudUserId)
        {
            try
            {
                xCloudCustomerId = await SecureStorage.GetAsync("XCloudCustomerId");

                // Both ids must be non-empty. Otherwise no request is made and userProfile stays
                // null.
                if (!string.IsNullOrEmpty(xCloudCustomerId) && !string.IsNullOrEmpty(xCloudUserId))
                {
                    
                    userProfile = await APIController.Instance.GetProfileSettingsResponseAsync(xCloudCustomerId, xCloudUserId);
                    if (userProfile != null)
                    {
                        // Email is assigned before phone. Each setter runs both validators, so
                        // once the phone is set, EnableSaveButton reflects both loaded values.
                        UserSecondaryEmailId = userProfile.AlternateEmail;
                        UserSecondaryPhoneNumber = userProfile.AlternatePhone;
                        IsdCode = userProfile?.AlternateIsdCode;
                        CountryCode = userProfile?.AlternateCountryCode;
                        // A match needs both the alternate country code and the ISD code to agree,
                        // for example code "US" with phonecode "+1". A profile with only one of
                        // them set finds nothing.
                        SelectedCountry = CountryList.Find(x => ((x.code == userProfile.AlternateCountryCode) && (x.phonecode == userProfile.AlternateIsdCode)));
                        if (SelectedCountry == null)
                        {
                            // Falls back to the "US" entry with "+1". If the list has no such
                            // entry, SelectedCountry stays null.
                            SelectedCountry = CountryList.Find(x => ((x.code == "US") && (x.phonecode == "+1")));
                        }
                    }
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
        private void SimulateUserPreferenceToUI(NotificationData notificationData)
        {
            UserNotificationPref = notificationData?.Notifications;
        }

        /// <summary>
        /// Loads the country list from the embedded resource named after the assembly, followed by
        /// ".Common.SharedResources.CountryCodes.json". For example, an assembly named App gives
        /// "App.Common.SharedResources.CountryCodes.json". If the resource is not found, the stream
        /// is null and CountryList stays null.
        /// </summary>
        private void GetAllCountryCodes()
        {
            Displayname = "name";
            string jsonFileName = "Common.SharedResources.CountryCodes.json";
            CountryCodeList countryCodes = new CountryCodeList();


            // AppSettingsPage is used here only to reach the assembly that holds the resource.
            var assembly = typeof(AppSettingsPage).GetTypeInfo().Assembly;
            Stream stream = assembly.GetManifestResourceStream($"{assembly.GetName().Name}." + jsonFileName);
            if(stream != null)
            {
                using (var reader = new System.IO.StreamReader(stream))
                {
                    countryCodes = Newtonsoft.Json.JsonConvert.DeserializeObject<CountryCodeList>(reader.ReadToEnd());

                }
                // Assigned to the backing field, which raises no change notice.
                _countryList = countryCodes.countrycodes;
                
                foreach (var item in this.CountryList)
                {
                    // Builds the picker label for each country. For example, code "IN" with
                    // phonecode "+91" gives "IN (+91)".
                    item.CodeWithPhoneCode = item.code + " (" + item.phonecode + ")";
                }
            }

            }
        #endregion

        #region Methods and Commands
        /// <summary>
        /// Declared async void and called from the command without being awaited, so every
        /// exception is caught here. The finally stops the loader started below.
        /// </summary>
        private async void ExecuteSaveCommand()
        {
            try
            {
                LoaderPageHandler.Instance.StartLoader(GlobalUtils.Instance.TranslateKeyText("settingsTabbedPage.NotificationSettings.SavingUserPreference", GlobalVariables.LanguageResourceIds.MENUMODULE));
                // Passes the profile fetched at load time, which the save edits in place and
                // sends.
                await SaveUserContactDetails(userProfile);
                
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

        private async void SaveUserNotificationPreference(NotificationData userPreference)
        {
            try
            {
                bool isUserNotificationPreferenceUpdated = await APIController.Instance.SetUserNotificationPreferenceAsync(userPreference, xCloudUserId);
                if (isUserNotificationPreferenceUpdated)
                {
                    this.isUserNotificationPreferenceUpdated = true;
                }
                else
                {
                    this.isUserNotificationPreferenceUpdated = false;
                }
            }
            catch (Exception ex)
            {
                RaiseException(ex.Message);
            }

        }

        /// <summary>
        /// Compares the edited secondary email and phone with the profile's primary ones and writes
        /// any differing values into the alternate fields. It alerts about values that match the
        /// primary ones, then sends the whole profile.
        /// </summary>
        private async Task SaveUserContactDetails(UserProfileModel userProfile)
        {
            try
            {
                if (!string.IsNullOrEmpty(xCloudCustomerId) && !string.IsNullOrEmpty(xCloudUserId))
                {
                    bool isEmailSame = false;
                    bool isPhoneNumberSame = false;
                    if (!string.IsNullOrEmpty(UserSecondaryEmailId))
                    {
                        if (!UserSecondaryEmailId.ToLower().Equals(userProfile.Email.ToLower()))
                        {
                            userProfile.AlternateEmail = string.IsNullOrEmpty(UserSecondaryEmailId) ? null : UserSecondaryEmailId;
                        }
                        else
                        {
                            isEmailSame = true;
                        }
                    }
                    else{
                        userProfile.AlternateEmail = null;
                    }

                    // Both sides are plain concatenations of country code, ISD code and number.
                    // For example, "US" + "+1" + "5551234567" gives "US+15551234567", and only an
                    // exact string match counts as the primary number.
                    string originalPhoneNumber = userProfile.CountryCode + userProfile.IsdCode + userProfile.PhoneNumber;
                    string phoneNumber = (SelectedCountry?.code + SelectedCountry?.phonecode + UserSecondaryPhoneNumber);
                    if (originalPhoneNumber.Equals(phoneNumber))
                    {
                        isPhoneNumberSame = true;
                    }
                    else
                    {
                        // An empty entry stores null for the phone, while the country and ISD
                        // codes still come from the current selection, or null if nothing is
                        // selected.
                        userProfile.AlternatePhone = string.IsNullOrEmpty(UserSecondaryPhoneNumber) ? null : UserSecondaryPhoneNumber;
                        userProfile.AlternateCountryCode = SelectedCountry?.code;
                        userProfile.AlternateIsdCode = SelectedCountry?.phonecode;
                    }

                    // These alerts only inform. Execution continues, and the profile update below
                    // is sent in every case, including when both values match the primary ones.
                    if (isEmailSame && isPhoneNumberSame)
                    {
                        await DisplayAlert(GlobalUtils.Instance.TranslateKeyText("settingsTabbedPage.NotificationSettings.EmailPhoneNumberUpdateFailedTitle", GlobalVariables.LanguageResourceIds.MENUMODULE), GlobalUtils.Instance.TranslateKeyText("settingsTabbedPage.NotificationSettings.EmailPhoneNumberUpdateFailedDescription", GlobalVariables.LanguageResourceIds.MENUMODULE), GlobalUtils.Instance.TranslateKeyText("Misc.Ok", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
                    }
                    else if (isEmailSame)
                    {
                        await DisplayAlert(GlobalUtils.Instance.TranslateKeyText("settingsTabbedPage.NotificationSettings.EmailUpdateFailedTitle", GlobalVariables.LanguageResourceIds.MENUMODULE), GlobalUtils.Instance.TranslateKeyText("settingsTabbedPage.NotificationSettings.EmailUpdateFailedDescription", GlobalVariables.LanguageResourceIds.MENUMODULE), GlobalUtils.Instance.TranslateKeyText("Misc.Ok", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
                    }
                    else if (isPhoneNumberSame)
                    {
                        await DisplayAlert(GlobalUtils.Instance.TranslateKeyText("settingsTabbedPage.NotificationSettings.PhoneNumberUpdateFailedTitle", GlobalVariables.LanguageResourceIds.MENUMODULE), GlobalUtils.Instance.TranslateKeyText("settingsTabbedPage.NotificationSettings.PhoneNumberUpdateFailedDescription", GlobalVariables.LanguageResourceIds.MENUMODULE), GlobalUtils.Instance.TranslateKeyText("Misc.Ok", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
                    }
                    // The result is stored in isUserContactDetails, which decides whether the
                    // failure alert below is shown. A successful update shows no message.
                    bool isUserProfileUpdated = await APIController.Instance.UpdateProfileSettingsAsync(xCloudCustomerId, xCloudUserId, userProfile);
                    if (isUserProfileUpdated)
                    {
                        isUserContactDetails = true;
                    }
                    else
                    {
                        isUserContactDetails = false;
                    }
                }
                // Also reached when either id is empty: the update is skipped and the flag keeps
                // its previous value, which is false unless an earlier save succeeded.
                if(!isUserContactDetails)
                {
                    await DisplayAlert(GlobalUtils.Instance.TranslateKeyText("Misc.Error", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), GlobalUtils.Instance.TranslateKeyText("Contact Update failed.Please try again", GlobalVariables.LanguageResourceIds.MENUMODULE), GlobalUtils.Instance.TranslateKeyText("Misc.Ok", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
                    return;
                }
            }
            catch (Exception ex)
            {
                RaiseException(ex.Message);
            }
        }

        /// <summary>
        /// An empty number counts as valid and enables Save. Otherwise the entry must be 7 to 15
        /// digits and nothing else: "5551234" passes, while "555-1234" and "+15551234" fail.
        /// </summary>
        private void VerifyValidPhoneNumberEntry()
        {
            try
            {
                if (!string.IsNullOrEmpty(UserSecondaryPhoneNumber))
                {
                    EnableSaveButton = VerifyStringRegexMatch(UserSecondaryPhoneNumber, @"^[0-9]{7,15}$");
                }
                else
                {
                    EnableSaveButton = true;
                }
            }
            catch (Exception ex)
            {
                RaiseException(ex.Message);
            }
        }

        private void VerifyValidEmailIDEntry()
        {
            try
            {
                if (!string.IsNullOrEmpty(UserSecondaryEmailId))
                {
                    EnableSaveButton = VerifyStringRegexMatch(UserSecondaryEmailId, @"^[A-Z0-9._%+-]+@[A-Z0-9.-]+\.[A-Z]{2,}$");
                }
                else
                {
                    EnableSaveButton = true;
                }
            }
            catch (Exception ex)
            {
                RaiseException(ex.Message);
            }
        }

        /// <summary>
        /// Returns false for null, empty or whitespace-only input before the pattern is tried, and
        /// also when matching takes longer than 250 ms. IgnoreCase lets the uppercase-only email
        /// pattern accept lowercase addresses.
        /// </summary>
        private bool VerifyStringRegexMatch(string strIn, string REGEX)
        {
            if (String.IsNullOrWhiteSpace(strIn))
            {
                return false;
            }

            try
            {
                return System.Text.RegularExpressions.Regex.IsMatch(strIn, REGEX,
                    System.Text.RegularExpressions.RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
            }
            catch (System.Text.RegularExpressions.RegexMatchTimeoutException)
            {
                return false;
            }
        }

        #endregion Methods and Commands
    }

}
