/*
 * Shows one logbook entry that the listing page picked, read from the shared
 * StorageContainer.Instance.tempValue rather than from navigation parameters. On each
 * OnNavigatedTo it copies the entry's title, description, formatted date, controller and sensor
 * text into bindable properties. It then sets the header fields: the type-and-error-code label,
 * and the facility name from StorageContainer.Instance.selectedPlantName. The listing page must
 * store the tapped LogBookUIBindingModel in tempValue before navigating here. If tempValue holds
 * anything else, the entry fields keep whatever they held before and only the facility name
 * changes.
 */
using BralaRa.Common.Core;
using BralaRa.Common.SharedResources;
using BralaRa.Model;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Forms;

namespace BralaRa.ViewModels.Menu.FacilityLogBookMessages
{
    public class FacilityLogBookMessageDetailPageViewModel : VMBase
    {
        #region -------------Put public properties here ------------
        /// <summary>
        /// Like every property below, the setter compares with != (ordinal string equality) and
        /// raises PropertyChanged only on a real change, so copying the same entry again on a later
        /// visit triggers no rebinding.
        /// </summary>
        string _logBookTitle;
        public string LogBookTitle
        {
            get => _logBookTitle;
            set
            {
                if (_logBookTitle != value)
                {
                    _logBookTitle = value;
                    RaisePropertyChanged(nameof(LogBookTitle));
                }
            }
        }
        string _logBookDescription;
        public string LogBookDescription
        {
            get => _logBookDescription;
            set
            {
                if (_logBookDescription != value)
                {
                    _logBookDescription = value;
                    RaisePropertyChanged(nameof(LogBookDescription));
                }
            }
        }
        string _logBookDate;
        public string LogBookDate
        {
            get => _logBookDate;
            set
            {
                if (_logBookDate != value)
                {
                    _logBookDate = value;
                    RaisePropertyChanged(nameof(LogBookDate));
                }
            }
        }

        string _controllerName;
        public string ControllerName
        {
            get => _controllerName;
            set
            {
                if (_controllerName != value)
                {
                    _controllerName = value;
                    RaisePropertyChanged(nameof(ControllerName));
                }
            }
        }

        string _sensorDetails;
        public string SensorDetails
        {
            get => _sensorDetails;
            set
            {
                if (_sensorDetails != value)
                {
                    _sensorDetails = value;
                    RaisePropertyChanged(nameof(SensorDetails));
                }
            }
        }
        string _facilityName;
        public string FacilityName
        {
            get => _facilityName;
            set
            {
                if (_facilityName != value)
                {
                    _facilityName = value;
                    RaisePropertyChanged(nameof(FacilityName));
                }
            }
        }
        /// <summary>
        /// Header label built by the listing page, for example "SYS - E1234" for a system entry or
        /// "S7 - E1234" for a sensor entry.
        /// </summary>
        string _logbookDetails;
        public string LogbookDetails
        {
            get => _logbookDetails;
            set
            {
                if (_logbookDetails != value)
                {
                    _logbookDetails = value;
                    RaisePropertyChanged(nameof(LogbookDetails));
                }
            }
        }
        #endregion

        #region --Constructor
        public FacilityLogBookMessageDetailPageViewModel(INavigationService navigationService)
       : base(navigationService)
        {

        }
        #endregion

        #region --Navigation
        /// <param name="parameters">Parameters.</param>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Both helpers read the same tempValue independently, so their order does not change
            // the result; running them on every arrival keeps the page in step with the most
            // recent selection.
            GetSelectedLogBookDetails();
            BindNavigationBarItems();
        }
        #endregion

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
        }

        private void BindNavigationBarItems()
        {
           
            // The as cast yields null when tempValue is unset or holds another type, leaving
            // LogbookDetails at its previous value.
            LogBookUIBindingModel selectedLogbook = StorageContainer.Instance.tempValue as LogBookUIBindingModel;
            if(selectedLogbook != null)
            {
                LogbookDetails = selectedLogbook.LogbookTypeWithErrorCode;
            }

            // Set outside the null check, so the facility name refreshes even when no entry was
            // selected.
            this.FacilityName = StorageContainer.Instance.selectedPlantName;
        }

        private void GetSelectedLogBookDetails()
        {
            LogBookUIBindingModel selectedlogbook = StorageContainer.Instance.tempValue as LogBookUIBindingModel;
            if(selectedlogbook != null)
            {
                this.LogBookTitle = selectedlogbook.LogBookTitle;
                this.LogBookDescription = selectedlogbook.LogBookDescription;
                // LogBookDateTime is already a display string, formatted in local time by the
                // listing page, so it is copied without conversion.
                this.LogBookDate = selectedlogbook.LogBookDateTime;

                this.ControllerName = selectedlogbook.ControllerName;
                this.SensorDetails = selectedlogbook.SensorDetails;
                
            }
            
        }
    }
}
