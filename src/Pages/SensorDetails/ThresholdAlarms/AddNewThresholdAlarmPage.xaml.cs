/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Pages.SensorDetails.ThresholdAlarms
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddNewThresholdAlarmPage : ContentPage
    {
        public AddNewThresholdAlarmPage()
        {
            // Builds the controls declared in the XAML.
            InitializeComponent();
        }
    }
}
