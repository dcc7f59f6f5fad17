/*
 * Backs the contact page: five text values are loaded from localized resources and four commands
 * hand them to device features through Xamarin.Essentials. GetContactDetails runs in the
 * constructor and again on every navigation to the page, so the bound values follow the current
 * resource text. Phone dialing takes its number from the command parameter, while email, browser
 * and map read the bound properties. Each handler catches its own exceptions and shows an alert
 * for most failures instead of letting them escape async void.
 */
using BralaRa.Common.Utilities;
using BralaRa.Model;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using static BralaRa.Common.Core.GlobalVariables;
using Xamarin.Essentials;

namespace BralaRa.ViewModels.Menu.ContactUs
{
   public class ContactUsMenuPageViewModel : VMBase
    {

        #region Private
        private string _phoneNumber;
        private string _usaphoneNumber;
        private string _emailAddress;
        private string _webUrl;
        private string _address;
        #endregion

        #region Public Properties
        /// <summary>
        /// Each setter raises PropertyChanged only on a real change, so the repeated load in
        /// OnNavigatedTo with unchanged text notifies nothing.
        /// </summary>
        public string PhoneNumber
        {
            get { return _phoneNumber; }
            set
            {
                if (_phoneNumber != value)
                {
                    _phoneNumber = value;
                    RaisePropertyChanged("PhoneNumber");
                }
            }
        }

        public string USAPhoneNumber
        {
            get { return _usaphoneNumber; }
            set
            {
                if (_usaphoneNumber != value)
                {
                    _usaphoneNumber = value;
                    RaisePropertyChanged("USAPhoneNumber");
                }
            }
        }

        public string EmailAddress
        {
            get { return _emailAddress; }
            set
            {
                if (_emailAddress!=value)
                {
                    _emailAddress = value;
                    RaisePropertyChanged("EmailAddress");
                }
            }
        }

        public string WebUrl
        {
            get { return _webUrl; }
            set
            {
                if (_webUrl!=value)
                {
                    _webUrl = value;
                    RaisePropertyChanged("WebUrl");
                }
            }
        }
        public string Address
        {
            get { return _address; }
            set
            {
                if (_address!=value)
                {
                    _address = value;
                    RaisePropertyChanged("Address");
                }
            }
        }

        #endregion

        #region Commands
        /// <summary>
        /// Takes the number from the binding's CommandParameter, so one command can serve both
        /// PhoneNumber and USAPhoneNumber; it is assigned in the constructor, unlike the lazily
        /// built commands below.
        /// </summary>
        public DelegateCommand<string> OpenPhoneDialerCommand { get; set; } 

        private System.Windows.Input.ICommand _openPhoneDialer;
       

        private System.Windows.Input.ICommand _openEmailCommand;
        /// <summary>
        /// Like the other Xamarin.Forms commands here, created on first read and reused.
        /// </summary>
        public System.Windows.Input.ICommand OpenEmailCommand
        { get { return _openEmailCommand ?? (_openEmailCommand = new Xamarin.Forms.Command(() => { ExecuteOpenEmailCommand(); })); } }

        private System.Windows.Input.ICommand _openWebBrowserCommand;
        public System.Windows.Input.ICommand OpenWebBrowserCommand
        { get { return _openWebBrowserCommand ?? (_openWebBrowserCommand = new Xamarin.Forms.Command(() => { ExecuteOpenWebBrowserCommand(); })); } }


        private System.Windows.Input.ICommand _openMapCommand;
        public System.Windows.Input.ICommand OpenMapCommand
        {
            get { return _openMapCommand ?? (_openMapCommand = new Xamarin.Forms.Command(() => { ExecuteOpenMapCommand(); })); }
        }

        #endregion

        #region Constructor

        public ContactUsMenuPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            GetContactDetails();
            OpenPhoneDialerCommand = new DelegateCommand<string>(ExecuteOpenPhoneDialerCommand);
        }
        #endregion

        #region private
       
        /// <summary>
        /// Every value, the address the map opens included, comes from the menu module's resource text.
        /// </summary>
        private void GetContactDetails()
        {
            // Builds a ContactUsModel first, then copies each field into the matching property so
            // change notifications fire.
            ContactUsModel ContactUs = new ContactUsModel
            {
                PhoneNumber = GlobalUtils.Instance.TranslateKeyText("contactUsMenuPage.label.phoneNumber", LanguageResourceIds.MENUMODULE),
                EmailAddress = GlobalUtils.Instance.TranslateKeyText("contactUsMenuPage.label.emailid", LanguageResourceIds.MENUMODULE),
                WebUrl=GlobalUtils.Instance.TranslateKeyText("contactUsMenuPage.label.webUrl", LanguageResourceIds.MENUMODULE),
                Address = GlobalUtils.Instance.TranslateKeyText("contactUsMenuPage.label.address", LanguageResourceIds.MENUMODULE),
                USAPhoneNumber= GlobalUtils.Instance.TranslateKeyText("contactUsMenuPage.label.alternatePhoneNumber", LanguageResourceIds.MENUMODULE)
        };
            PhoneNumber = ContactUs.PhoneNumber;
            EmailAddress = ContactUs.EmailAddress;
            WebUrl = ContactUs.WebUrl;
            Address = ContactUs.Address;
            USAPhoneNumber = ContactUs.USAPhoneNumber;
        }
        /// <summary>
        /// async void so it can await an alert; each matched exception type gets its own message.
        /// </summary>
        private async void ExecuteOpenPhoneDialerCommand(string phoneNumber)
        {
            try
            {
                // Throws ArgumentNullException for a null or blank number and
                // FeatureNotSupportedException where dialing is unavailable; both are matched
                // below.
                PhoneDialer.Open(phoneNumber);
            }
            catch (ArgumentNullException aex)
            {
                await DisplayAlert("Error", "The number has space inbetween .Kindly try dialing from dialer with no space between numbers", "Ok");
            }

            catch (Xamarin.Essentials.FeatureNotSupportedException fnsEx)
            {
                // Feature not supported on device
                await DisplayAlert("Error", "Phone Dialer is not supported on this device", "Ok");
            }
            catch (Exception ex)
            {
                // Other error has occurred.
            }
        }

        private async void ExecuteOpenEmailCommand()
        {
            try
            {
                var message = new EmailMessage();
                var recipient = new List<string>();
                // Exactly one recipient, the bound EmailAddress; subject and body are not set.
                recipient.Add(EmailAddress);
                message.To = recipient;
                // Opens the mail composer; a device without email support throws
                // FeatureNotSupportedException, and any other failure gets the generic alert.
                await Email.ComposeAsync(message);
            }
            catch (Xamarin.Essentials.FeatureNotSupportedException)
            {
                await DisplayAlert("Error", "Email is not supported on this device", "Ok");
                // Email is not supported on this device
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", "The email application is failed to open. Please Try again !", "Ok");
            }
        }
        private async void ExecuteOpenWebBrowserCommand()
        {
            try
            {
                UriBuilder uriBuilder = new UriBuilder(WebUrl);
                // SystemPreferred opens an in-app system browser where the platform offers one.
                await Browser.OpenAsync(uriBuilder.Uri, BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception ex)
            {
                // Any failure, from the URI or the browser launch, gets the same alert.
                await DisplayAlert("Error", "The browser failed to open. Please Try again !", "Ok");
            }
        }
        private async void ExecuteOpenMapCommand()
        {
            try
            {
                // The whole address text goes into Thoroughfare alone, leaving the map app to
                // resolve it.
                await Map.OpenAsync(new Placemark
                {
                    Thoroughfare = Address
                });
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", "The map failed to open. Please Try again !", "Ok");
            }
        }

        #endregion
        #region Base Methods

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Reloads on every visit so text changed in the resources since the last visit is
            // picked up.
            GetContactDetails();
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
        }

        #endregion
    }
}
