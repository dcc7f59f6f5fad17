/*
 * Code-behind for a Xamarin.Forms content page whose constructor only builds the layout declared
 * in XAML.
 */
using BralaRa.Common.Utilities;
using BralaRa.Views.ExtendedViews;
using Xamarin.Forms;

namespace BralaRa.Pages.SensorDetails.Maintenance 
{
  public partial class MaintenanceDetailPage : ContentPage
  {
    public MaintenanceDetailPage()
    {
      InitializeComponent();
    }
  }
}
