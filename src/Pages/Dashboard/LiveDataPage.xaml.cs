/*
 * Builds the page from its compiled XAML and, whenever the page leaves view, stops the live-values
 * timer that is held statically on LiveDataPageViewModel.
 */
using BralaRa.ViewModels.Dashboard;
using Prism.Mvvm;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Pages.Dashboard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LiveDataPage : ContentPage
    {
        public LiveDataPage()
        {
            InitializeComponent();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // The timer is static, so stopping it here halts it for all users of
            // LiveDataPageViewModel, not just this page instance.
            if (LiveDataPageViewModel.liveValuesTimer.Enabled)
            {
                LiveDataPageViewModel.liveValuesTimer.Stop();
            }
        }
    }
}
