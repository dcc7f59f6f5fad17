/*
 * Code-behind for a XAML-compiled Xamarin.Forms page that has no logic of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using BralaRa.Common.Utilities;
using Xamarin.Forms.Internals;
using System.Resources;
using Prism.Behaviors;

namespace BralaRa.Pages.SensorDetails.SensorMenus
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SensorSubMenuPage : ContentPage
    {
        public SensorSubMenuPage()
        {
            // Builds the page's controls from its XAML markup.
            InitializeComponent();
        }
    }
}
