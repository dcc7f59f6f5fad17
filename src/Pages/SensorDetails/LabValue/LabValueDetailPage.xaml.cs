/*
 * Code-behind for a compiled-XAML Xamarin.Forms page; it only loads the layout its markup defines.
 */
using BralaRa.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Pages.SensorDetails.LabValue
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LabValueDetailPage : ContentPage
    {
        public LabValueDetailPage()
        {
            // Builds the XAML-declared controls, so it must run before they are accessed.
            InitializeComponent();
        }
    }
}
