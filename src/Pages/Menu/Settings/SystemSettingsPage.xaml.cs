/*
 * Code-behind of the system settings page, which only loads its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Pages.Menu.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SystemSettingsPage : ContentPage
    {
        public SystemSettingsPage()
        {
            InitializeComponent();
        }
    }
}
