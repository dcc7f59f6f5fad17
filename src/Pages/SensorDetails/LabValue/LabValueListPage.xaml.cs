/*
 * Xamarin.Forms page whose layout comes entirely from its XAML, which is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Pages.SensorDetails.LabValue
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LabValueListPage : ContentPage
    {
        public LabValueListPage()
        {
            // Builds the elements declared in the XAML; they exist only after this call.
            InitializeComponent();           
        }      
    }
}
