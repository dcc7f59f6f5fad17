/*
 * Code-behind for a Xamarin.Forms page whose layout is defined in build-compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Pages.Menu.FacilityLogBookMessages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FacilityLogBookMessageListingPage : ContentPage
    {
        public FacilityLogBookMessageListingPage()
        {
            // Builds the XAML-declared controls, so it must run before any code uses them.
            InitializeComponent();
        }
    }
}
