/*
 * A Xamarin.Forms page whose constructor only builds its layout declared in XAML.
 */
using Xamarin.Forms;

namespace BralaRa.Pages.SensorDetails.LabValue
{
    public partial class AddNewLabValuePage : ContentPage
    {
        public AddNewLabValuePage()
        {
            InitializeComponent();
        }
    }
}
