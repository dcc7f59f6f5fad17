/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Pages.Menu.FacilityLogBookMessages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FacilityLogBookMessageDetailPage : ContentPage
    {
        public FacilityLogBookMessageDetailPage()
        {
            // Builds the controls declared in XAML; named elements stay null until it runs.
            InitializeComponent();
        }
    }
}
