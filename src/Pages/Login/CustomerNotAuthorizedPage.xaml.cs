/*
 * Xamarin.Forms page whose entire layout comes from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Pages.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerNotAuthorizedPage : ContentPage
    {
        public CustomerNotAuthorizedPage()
        {
            // Creates the controls declared in that XAML.
            InitializeComponent();
        }
    }
}
