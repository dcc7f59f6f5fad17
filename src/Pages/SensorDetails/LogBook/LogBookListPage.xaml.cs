/*
 * Code-behind for a compiled XAML page; its constructor only loads the markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Pages.SensorDetails.LogBook
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LogBookListPage : ContentPage
    {
        public LogBookListPage()
        {
            // Must run first, because elements named in the XAML stay null until this builds them.
            InitializeComponent();
        }
    }
}
