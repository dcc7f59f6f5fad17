/*
 * Code-behind for a Xamarin.Forms XAML view; its markup is compiled at build time and loaded in
 * the constructor.
 */
using Xamarin.Forms.Xaml;

namespace BralaRa.Pages.SensorDetails.Reminders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RemindersDetailPage
    {
        public RemindersDetailPage()
        {
            // Loads the compiled XAML, so named elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
