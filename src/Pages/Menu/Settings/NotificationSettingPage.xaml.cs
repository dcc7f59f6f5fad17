/*
 * Code-behind for a Xamarin.Forms page whose tap handlers show the same "not implemented" snackbar
 * through the shared GlobalUtils instance. A separate handler moves focus to the XAML-declared
 * country code picker.
 */
using System;
using BralaRa.Common.Utilities;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Pages.Menu.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationSettingPage : ContentPage
    {
        public NotificationSettingPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// countryCodePicker is created by InitializeComponent, so this handler only works after
        /// construction.
        /// </summary>
        void CountryCodePickerFocusEvent(object sender, EventArgs e)
        {
            countryCodePicker.Focus();
        }

        void notificationLayoutTapped(object sender, EventArgs e)
        {            
            ShowSnackBarMessage();            
        }

        void MainNotification_Tapped(object sender, EventArgs e)
        {
            ShowSnackBarMessage();
        }
        /// <summary>
        /// Both tap handlers route here, so one edit changes the message for each.
        /// </summary>
        void ShowSnackBarMessage()
        {
            GlobalUtils.Instance.ShowSnackBarMessage("Notifications feature not implemented", 2);
        }
    }
}
