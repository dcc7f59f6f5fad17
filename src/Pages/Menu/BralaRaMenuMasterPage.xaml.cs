/*
 * Xamarin.Forms page whose layout is defined in XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Pages.Menu
{
    public partial class BralaRaMenuMasterPage : ContentPage
    {
        public BralaRaMenuMasterPage()
        {
            // Builds the controls declared in XAML; they are unusable before this call.
            InitializeComponent();
        }
    }
}
