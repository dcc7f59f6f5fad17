/*
 * View model for a page that shows the details of one log book entry. The constructor copies the
 * title, description and date/time from an object left in StorageContainer.Instance.tempValue, so
 * that value must be set before the view model is created. The navigation-bar text (page title,
 * facility name and sensor name) is filled separately, each time the page is navigated to. All
 * shown values are strings bound through property change notifications.
 */
using BralaRa.Common.Core;
using BralaRa.Common.SharedResources;
using BralaRa.Common.Utilities;
using BralaRa.Model;
using Prism.Navigation;
using System;
namespace BralaRa.ViewModels.SensorDetails.LogBookData
{
    public class LogBookDetailPageViewModel : VMBase
    {

        #region -- Private Properties --
        private INavigationService _navigationService;
        private string _logBookTitle;
        private string _logBookDescription;
        private string _logBookDateTime;
        private string _sensorName;
        private string _facilityName;
        private string _pageTitle;
        #endregion

        #region -- Public Properties --
        public string LogBookTitle
        {
            get => _logBookTitle;
            set
            {
                // Notifies only when the string value actually changes; the other properties
                // follow the same pattern.
                if (_logBookTitle != value)
                {
                    _logBookTitle = value;
                    RaisePropertyChanged();
                }
            }
        }

        public string LogBookDescription
        {
            get => _logBookDescription;
            set
            {
                if (_logBookDescription != value)
                {
                    _logBookDescription = value;
                    RaisePropertyChanged();
                }
            }
        }

        public string LogBookDateTime
        {
            get => _logBookDateTime;
            set
            {
                if (_logBookDateTime != value)
                {
                    _logBookDateTime = value;
                    RaisePropertyChanged();
                }
            }
        }

        public string SensorName
        {
            get => _sensorName;
            set
            {
                if (_sensorName != value)
                {
                    _sensorName = value;
                    RaisePropertyChanged();
                }
            }
        }

        public string FacilityName
        {
            get => _facilityName;
            set
            {
                if (_facilityName != value)
                {
                    _facilityName = value;
                    RaisePropertyChanged();
                }
            }
        }

        public string PageTitle
        {
            get => _pageTitle;
            set
            {
                if (_pageTitle != value)
                {
                    _pageTitle = value;
                    RaisePropertyChanged();
                }
            }
        }

        #endregion

        #region -- Constructors --
        public LogBookDetailPageViewModel(INavigationService navigationService)
                   : base(navigationService)
        {
            _navigationService = navigationService;
            // Entry details are read only here, so later navigation back to the same instance does
            // not reload them from tempValue.
            GetSelectedLogBookDetails();
        }

        #endregion

        #region -- Private Helpers --
        private void GetSelectedLogBookDetails()
        {
            try
            {
                // The as-cast gives null when tempValue is null or of another type; the entry
                // fields then stay null.
                LogBookUIBindingModel logBookDetails = StorageContainer.Instance.tempValue as LogBookUIBindingModel;
                if (logBookDetails != null)
                {
                    LogBookTitle = logBookDetails.LogBookTitle;
                    LogBookDescription = logBookDetails.LogBookDescription;
                    LogBookDateTime = logBookDetails.LogBookDateTime;
                }
            }
            catch (Exception)
            {
            }
        }

        private void BindNavigationBarItems()
        {
            // The title comes from a translation key in the sensor module's language resources
            // rather than from the entry itself.
            PageTitle = GlobalUtils.Instance.TranslateKeyText("sensorModule.pageTitle.LogBookDetail", GlobalVariables.LanguageResourceIds.SENSORMODULE);
            FacilityName = StorageContainer.Instance.selectedPlantName;
            var selectedSensorName = StorageContainer.Instance.selectedSensorName;

            // Falls back to the serial number when the name is null or empty: a name of "" with
            // serial "X1" shows "X1".
            if (!string.IsNullOrEmpty(selectedSensorName))
            {
                SensorName = selectedSensorName;
            }
            else
            {
                SensorName = StorageContainer.Instance.selectedSensorSerialNumber;
            }
        }

        #endregion

        #region -- Overrides --
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Runs on every arrival at the page, so the bar reflects the facility and sensor
            // currently selected in StorageContainer.
            BindNavigationBarItems();
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            // Only delegates to the base class; no state is cleared when leaving the page.
            base.OnNavigatedFrom(parameters);
        }
        #endregion


    }
}
