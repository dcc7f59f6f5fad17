/*
 * Content page whose whole layout comes from its paired XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Pages.SensorDetails.Alerts
{
    public partial class AlertsDetailPage : ContentPage
    {
        public AlertsDetailPage()
        {
            InitializeComponent();
        }
    }
}
