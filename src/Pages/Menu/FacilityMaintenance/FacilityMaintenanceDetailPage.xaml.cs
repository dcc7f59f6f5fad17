/*
 * Xamarin.Forms page code-behind that only builds the layout declared in XAML.
 */
using Xamarin.Forms;

namespace BralaRa.Pages.Menu.FacilityMaintenance
{
    public partial class FacilityMaintenanceDetailPage : ContentPage
    {
        public FacilityMaintenanceDetailPage()
        {
            // Creates the XAML elements; named ones are null before this runs.
            InitializeComponent();
        }
    }
}
