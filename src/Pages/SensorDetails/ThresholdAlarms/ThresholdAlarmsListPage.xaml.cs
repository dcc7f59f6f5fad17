using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BralaRa.Pages.SensorDetails.ThresholdAlarms
{
    /// <summary>
    /// Threshold alarms page.
    /// </summary>
    /// \ingroup SensorModuleGroup
    /// \{
    /// \defgroup ThresholdAlarmsModuleGroup Threshold Alarms
    /// This module handles Threshold Alarms functionality of the app
    /// \}
    /*! \class ThresholdAlarmsListPage
     *   \brief This class defines threshold alarms page.
     *
     *   This class is responsible for UI rendering and defines all events and functions related to threshold alarms page.
     *   \ingroup ThresholdAlarmsModuleGroup
    */
    public partial class ThresholdAlarmsListPage : ContentPage
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ThresholdAlarmsListPage"/> class.
        /// </summary>
        public ThresholdAlarmsListPage()
        {
            // Builds the page from its XAML. The view model is not assigned here but through
            // Prism's ViewModelLocator autowiring declared in that XAML, so every binding depends
            // on this call.
            InitializeComponent();
        }
        #endregion
    }
}
