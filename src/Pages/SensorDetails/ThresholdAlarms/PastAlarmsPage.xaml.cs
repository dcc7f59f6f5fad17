/*
 * Code-behind for a XAML content page; the constructor only loads the page's markup.
 */
using BralaRa.Views.CustomCellViews;
using Xamarin.Forms;

namespace BralaRa.Pages.SensorDetails.ThresholdAlarms
{
    public partial class PastAlarmsPage : ContentPage
    {
        public PastAlarmsPage()
        {
            // Builds the XAML-defined elements, so named controls exist only after this call.
            InitializeComponent();
        }
    }
}
