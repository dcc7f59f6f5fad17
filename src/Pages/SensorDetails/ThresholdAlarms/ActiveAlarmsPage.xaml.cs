/*
 * A Xamarin.Forms page whose content is defined in XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Pages.SensorDetails.ThresholdAlarms
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActiveAlarmsPage : ContentPage
    {
        public ActiveAlarmsPage()
        {
            // Builds the controls declared in the page's XAML.
            InitializeComponent();
        }
    }
}
