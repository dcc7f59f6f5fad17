/*
 * Code-behind for a build-time-compiled XAML page whose constructor only loads its markup.
 */
using BralaRa.Common.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Pages.Menu.FacilityLogBookMessages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LogbookCollectionViewPage : ContentPage
    {
        public LogbookCollectionViewPage()
        {
            // Builds the elements declared in XAML, so it must run before any code uses them.
            InitializeComponent();
        }
    }
}
