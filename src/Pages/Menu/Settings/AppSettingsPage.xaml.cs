/*
 * Code-behind for a Xamarin.Forms page defined wholly by its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Pages.Menu.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppSettingsPage : ContentPage
    {
        public AppSettingsPage()
        {
            // Builds the controls declared in XAML; without it the page stays empty.
            InitializeComponent();
        }
    }
}
