namespace BralaRa.Pages.SensorDetails.Maintenance {
    public partial class AddNewMaintenancePage : global::Xamarin.Forms.ContentPage {
        
        public AddNewMaintenancePage() {
            this.InitializeComponent();
        }
        protected override bool OnBackButtonPressed() {
            return base.OnBackButtonPressed();
        }
    }
}
