/*
 * Code-behind for a Xamarin.Forms page whose layout is defined in XAML and compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Pages.SensorDetails.SuggestedMaintenance
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SuggestedMaintenanceDetailPage : ContentPage
    {
        public SuggestedMaintenanceDetailPage()
        {
            // Builds the XAML-defined controls, so it must run before any code touches them.
            InitializeComponent();
        }
    }
}
