/*
 * Xamarin.Forms page code-behind whose constructor only builds the layout declared in its XAML.
 */
namespace BralaRa.Pages.SensorDetails.LogBook
{
    public partial class LogBookDetailPage : Xamarin.Forms.ContentPage
    {
        public LogBookDetailPage()
        {
            InitializeComponent();
        }
    }
}
