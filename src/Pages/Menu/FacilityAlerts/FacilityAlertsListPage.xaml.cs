/*
 * Code-behind for a Xamarin.Forms page whose content comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Pages.Menu.FacilityAlerts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FacilityAlertsListPage : ContentPage
    {
        public FacilityAlertsListPage()
        {
            // Builds the XAML-declared content; without this call the page shows nothing.
            InitializeComponent();
        }
    }
}
