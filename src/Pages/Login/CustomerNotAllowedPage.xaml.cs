/*
 * Displays a Xamarin.Forms page whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Pages.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerNotAllowedPage : ContentPage
    {
        public CustomerNotAllowedPage()
        {
            // Builds the controls declared in the XAML for this page.
            InitializeComponent();
        }
    }
}
