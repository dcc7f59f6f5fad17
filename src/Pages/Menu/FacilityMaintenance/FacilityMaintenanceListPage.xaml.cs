/*
 * Code-behind for a Xamarin.Forms page whose layout comes entirely from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Pages.Menu.FacilityMaintenance
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FacilityMaintenanceListPage : ContentPage
    {
        public FacilityMaintenanceListPage()
        {
            // Named XAML elements stay null until this call builds them.
            InitializeComponent();
        }
    }
}
