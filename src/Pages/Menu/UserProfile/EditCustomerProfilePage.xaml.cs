/*
 * Code-behind for a Xamarin.Forms page with no logic beyond building its XAML layout.
 */
using Xamarin.Forms;
using BralaRa.Common.Utilities;

namespace BralaRa.Pages.Menu.UserProfile
{
    public partial class EditCustomerProfilePage : ContentPage
    {
        #region Constructor Methods
        public EditCustomerProfilePage()
        {
            // This loads the XAML, so named elements exist only after this call.
            InitializeComponent();
        }
        #endregion
    }
}
