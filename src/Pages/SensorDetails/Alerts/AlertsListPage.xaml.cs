/*
 * Code-behind for a Xamarin.Forms page whose constructor loads the layout declared in its XAML.
 */
using Prism.Mvvm;
using Xamarin.Forms.Xaml;

namespace BralaRa.Pages.SensorDetails.Alerts
{
    public partial class AlertsListPage 
    {
        public AlertsListPage()
        {
            InitializeComponent();
        }
    }
}
