/*
 * Xamarin.Forms content page that builds its layout from the paired XAML markup when constructed.
 */
using Xamarin.Forms;

namespace BralaRa.Pages.Login
{
    public partial class LoginPage : ContentPage
    {
        public LoginPage()
        {
            InitializeComponent();
        }
    }
}
