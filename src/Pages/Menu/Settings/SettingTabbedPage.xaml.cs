/*
 * Settings tabs which, on Android, sit at the bottom of the screen with swiping turned off, so the
 * user changes tabs only by tapping them.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace BralaRa.Pages.Menu.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingTabbedPage : Xamarin.Forms.TabbedPage
    {
        public SettingTabbedPage()
        {
            InitializeComponent();
            SetAndroidSpecificConfiguration();
        }

        private void SetAndroidSpecificConfiguration()
        {
            On<Android>().SetToolbarPlacement(ToolbarPlacement.Bottom);
            On<Android>().SetIsSwipePagingEnabled(false);
        }
    }
}
