/*
 * Defines a Xamarin.Forms page whose constructor only loads its XAML-declared layout.
 */
namespace BralaRa.Pages.SensorDetails.ShareSensorData
{
    public partial class ShareSensorDataPage : global::Xamarin.Forms.ContentPage
    {
        public ShareSensorDataPage()
        {
            this.InitializeComponent();
        }
    }
}
