/*
 * Historical data page that sends "allowPortraitLandScape" when it appears and "preventLandScape"
 * when it leaves. It hides the date selection and the navigation bar in landscape and shows them
 * again in portrait.
 */
using Xamarin.Forms;

namespace BralaRa.Pages.SensorDetails.HistoricalData
{
    public partial class HistoricalDataPage : ContentPage
    {
        public HistoricalDataPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            MessagingCenter.Send(this, "allowPortraitLandScape");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Send(this, "preventLandScape");
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Each new size picks a layout. An exactly square size matches neither branch and
            // keeps the current layout.
            if (height > width)
            {
                SetupPortraitMode();
                return;
            }
            if (height < width)
            {
                SetupLandscapeMode();
            }
        }

        private void SetupLandscapeMode()
        {
            gridDateSelection.IsVisible = false;
            NavigationPage.SetHasNavigationBar(this, false);
        }

        private void SetupPortraitMode()
        {
            gridDateSelection.IsVisible = true;
            NavigationPage.SetHasNavigationBar(this, true);
        }
    }
}
