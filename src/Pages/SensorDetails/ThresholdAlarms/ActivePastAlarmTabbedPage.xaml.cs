/*
 * Loads this tabbed page from its XAML, then on Android puts the tab bar at the bottom and turns
 * off swiping between tabs.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace BralaRa.Pages.SensorDetails.ThresholdAlarms
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActivePastAlarmTabbedPage : Xamarin.Forms.TabbedPage
    {
        public ActivePastAlarmTabbedPage()
        {
            InitializeComponent();
            // Runs after InitializeComponent, once the XAML-defined page exists.
            SetAndroidSpecificConfiguration();
        }

        private void SetAndroidSpecificConfiguration()
        {
            On<Android>().SetToolbarPlacement(ToolbarPlacement.Bottom);
            // With swipe paging off, tabs change only by tapping the bar.
            On<Android>().SetIsSwipePagingEnabled(false);
        }
    }
}
