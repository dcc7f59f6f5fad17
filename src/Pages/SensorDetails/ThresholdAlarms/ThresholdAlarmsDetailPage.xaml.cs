/*
 * Xamarin.Forms content page whose layout comes from XAML that is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Pages.SensorDetails.ThresholdAlarms
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThresholdAlarmsDetailPage : ContentPage
    {
        public ThresholdAlarmsDetailPage() {
            // Builds the XAML-defined controls, so named elements can only be used after this
            // call.
            InitializeComponent();
        }
    }
}
