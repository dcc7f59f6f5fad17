/*
 * Xamarin.Forms page whose constructor only builds the layout declared in its XAML.
 */
using Xamarin.Forms;

namespace BralaRa.Pages.SensorDetails.Maintenance {
    public partial class AllMaintenanceListPage : global::Xamarin.Forms.ContentPage {
        public AllMaintenanceListPage() {
            this.InitializeComponent();
        }
    }
}
