/*
 * Code-behind for a Xamarin.Forms page whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Pages.Menu.FacilityAlerts
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FacilityAlertDetailPage : ContentPage
	{
		public FacilityAlertDetailPage()
		{
			// Builds the controls declared in the XAML; without this call the page has no content.
			InitializeComponent();
		}
	}
}
