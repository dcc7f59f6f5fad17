/*
 * Code-behind for a compiled XAML content page; its constructor only loads the markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Pages.Menu.UserProfile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerProfilePage : ContentPage
    {
        public CustomerProfilePage()
        {
            // Named XAML elements stay unassigned until this call runs.
            InitializeComponent();
        }
    }
}
