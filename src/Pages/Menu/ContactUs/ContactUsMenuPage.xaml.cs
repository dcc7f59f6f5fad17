/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Pages.Menu.ContactUs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactUsMenuPage : ContentPage
    {
        public ContactUsMenuPage()
        {
            // Builds the controls declared in the page's XAML.
            InitializeComponent();
        }
    }
}
