/*
 * Code-behind of the reminders list page, which only loads its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Pages.SensorDetails.Reminders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RemindersListPage : ContentPage
    {
        public RemindersListPage()
        {
            InitializeComponent();
        }
    }
}
