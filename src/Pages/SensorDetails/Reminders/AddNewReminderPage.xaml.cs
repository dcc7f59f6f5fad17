/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled ahead and loaded when the
 * page is constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Pages.SensorDetails.Reminders
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddNewReminderPage : ContentPage
    {
		public AddNewReminderPage ()
		{
			InitializeComponent ();
		}

        protected override bool OnBackButtonPressed()
        {
            // Keeps the default back-button handling unchanged.
            return base.OnBackButtonPressed();
        }
    }
}
