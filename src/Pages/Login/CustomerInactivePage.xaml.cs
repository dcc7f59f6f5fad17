/*
 * A Xamarin.Forms page whose layout comes entirely from build-time compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Pages.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerInactivePage : ContentPage
    {
        public CustomerInactivePage()
        {
            // Builds the controls declared in the paired XAML file.
            InitializeComponent();
        }
    }
}
