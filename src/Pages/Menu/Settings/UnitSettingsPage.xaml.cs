/*
 * Code-behind for a compiled XAML page whose constructor only loads its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Prism.Mvvm;

namespace BralaRa.Pages.Menu.Settings
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class UnitSettingsPage : ContentPage
	{
		public UnitSettingsPage ()
		{
			// Creates the controls declared in the page's XAML.
			InitializeComponent ();
		}
	}
}
