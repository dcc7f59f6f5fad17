/*
 * Code-behind for a master-detail page whose content is declared in build-compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Pages.Menu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BralaRaMasterDetailPage : MasterDetailPage
    {
        public BralaRaMasterDetailPage()
        {
            // Loads the XAML-declared master and detail content.
            InitializeComponent();
        }
    }
}
