/*
 * Code-behind of the plant selection page, which only loads its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Pages.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectPlantPage : ContentPage
    {
        public SelectPlantPage()
        {
            InitializeComponent();
        }
    }
}
