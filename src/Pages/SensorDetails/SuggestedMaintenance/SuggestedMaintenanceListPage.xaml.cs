/*
 * Xamarin.Forms page whose constructor only builds its XAML-defined layout through
 * InitializeComponent.
 */
using Xamarin.Forms;

namespace BralaRa.Pages.SensorDetails.SuggestedMaintenance {
    public partial class SuggestedMaintenanceListPage : ContentPage {
        public SuggestedMaintenanceListPage() {
            InitializeComponent();
        }
    }
}
