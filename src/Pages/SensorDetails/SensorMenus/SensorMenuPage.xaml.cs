/*
 * Code-behind of the sensor menu page, which only loads its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Pages.SensorDetails.SensorMenus
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SensorMenuPage : ContentPage
    {
        public SensorMenuPage()
        {
            InitializeComponent();
        }
    }
}
