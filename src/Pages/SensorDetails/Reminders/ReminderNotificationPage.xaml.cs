/*
 * Xamarin.Forms page code-behind with no logic of its own; its layout comes entirely from compiled
 * XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Pages.SensorDetails.Reminders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReminderNotificationPage : ContentPage
    {
        public ReminderNotificationPage()
        {
            // Builds the controls declared in XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
