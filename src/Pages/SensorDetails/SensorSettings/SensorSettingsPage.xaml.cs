/*
 * Xamarin.Forms page whose content comes entirely from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Pages.SensorDetails.SensorSettings
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SensorSettingsPage : ContentPage
    {
        public SensorSettingsPage()
        {
            // Builds the controls declared in XAML and sets them as this page's content.
            InitializeComponent();
        }
    }
}
