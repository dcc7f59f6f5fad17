/*
 * Shows one lab value and lets the user delete it. OnNavigatedTo sets the page title and plant
 * name. When StorageContainer.Instance.tempValue holds an EachLabValue, BindLabValue copies it
 * into display strings and keeps the object in _eachLabValue. The delete command asks for
 * confirmation through IPageDialogService. It then calls APIController.DeleteLabValueAsync with
 * the kept id while a loader is shown, and goes back on success or shows an error alert otherwise.
 */
using BralaRa.Common.Converters;
using BralaRa.Common.Core;
using BralaRa.Common.SharedResources;
using BralaRa.Common.Utilities;
using BralaRa.Model;
using BralaRa.Services;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Globalization;
using System.Windows.Input;
using Xamarin.Forms;

namespace BralaRa.ViewModels.SensorDetails.LabValue
{
    /// <summary>
    /// One lab value, taken from tempValue (set by LabValueListPage); Delete removes it after a
    /// confirmation and goes back to the list.
    /// </summary>
    public class LabValueDetailPageViewModel : VMBase
    {
        #region --Private variables--

        INavigationService _navigationService;
        IPageDialogService _pageDialogService;
        /// <summary>
        /// The lab value bound last, set only by BindLabValue; the delete command reads the id to
        /// delete from here.
        /// </summary>
        private EachLabValue _eachLabValue;
        string _facilityName;
        string _pageTitle;
        string _labValueTitle;
        string _labValue;
        string _labValueUnit;
        string _actualValue;
        string _actualValueUnit;
        string _labValueDescription;
        string _labValueDateTime;
        private ICommand _deleteLabValueCommand;
        #endregion--Private variables--

        #region--Public properties--

        public string FacilityName
        {
            get { return _facilityName; }
            set
            {
                // Only FacilityName and PageTitle compare before raising; the other setters in
                // this class raise PropertyChanged on every assignment.
                if (_facilityName != value)
                {
                    _facilityName = value;
                    RaisePropertyChanged(nameof(FacilityName));
                }
            }
        }

        public string PageTitle
        {
            get { return _pageTitle; }
            set
            {
                if (_pageTitle != value)
                {
                    _pageTitle = value;
                    RaisePropertyChanged(nameof(PageTitle));
                }
            }
        }

        public string LabValueTitle
        {
            get { return _labValueTitle; }
            set
            {
                _labValueTitle = value;
                RaisePropertyChanged(nameof(LabValueTitle));
            }
        }

        public string LabValue
        {
            get { return _labValue; }
            set
            {
                _labValue = value;
                RaisePropertyChanged(nameof(LabValue));
            }
        }

        public string LabValueUnit
        {
            get { return _labValueUnit; }
            set
            {
                _labValueUnit = value;
                RaisePropertyChanged(nameof(LabValueUnit));
            }
        }

        public string ActualValue
        {
            get { return _actualValue; }
            set
            {
                _actualValue = value;
                RaisePropertyChanged(nameof(ActualValue));
            }
        }

        public string ActualValueUnit
        {
            get { return _actualValueUnit; }
            set
            {
                _actualValueUnit = value;
                RaisePropertyChanged(nameof(ActualValueUnit));
            }
        }

        public string LabValueDescription
        {
            get { return _labValueDescription; }
            set
            {
                _labValueDescription = value;
                RaisePropertyChanged(nameof(LabValueDescription));
            }
        }

        /// <summary>
        /// When the value was recorded, local time in the app-wide "dd-MMM-yyyy hh:mm tt" form.
        /// </summary>
        public string LabValueDateTime
        {
            get { return _labValueDateTime; }
            set
            {
                _labValueDateTime = value;
                RaisePropertyChanged(nameof(LabValueDateTime));
            }
        }

        /// <summary>
        /// Built on first read and cached; the Command starts the async void handler and does not
        /// wait for it to finish.
        /// </summary>
        public ICommand DeleteLabValueCommand => _deleteLabValueCommand ?? (_deleteLabValueCommand = new Command(() =>
        {
            ExecuteDeleteLabValueCommand();
        }));
        #endregion--Public properties--

        #region--Constructor --

        public LabValueDetailPageViewModel(INavigationService navigationService, IPageDialogService pageDialogService) : base(navigationService)
        {
            _navigationService = navigationService;
            _pageDialogService = pageDialogService;
        }
        #endregion--Constructor --

        #region--Private methods--

        private void BindLabValue(EachLabValue labValue)
        {
            _eachLabValue = labValue;
            LabValueTitle = labValue.LabValueTitle;
            // The invariant culture keeps a dot as decimal separator, e.g. a value of 7.5 shows as
            // "7.5" even where the device culture writes "7,5"; ActualValue below is formatted the
            // same way.
            LabValue = labValue.LabValue.ToString(CultureInfo.InvariantCulture);
            LabValueUnit = labValue.LabValueUnit;
            ActualValue = labValue.ActualValue.ToString(CultureInfo.InvariantCulture);
            ActualValueUnit = labValue.ActualValueUnit;
            LabValueDescription = labValue.Description;
            // The recording time is shown in device local time using the shared display format
            // from DateTimeFormatConverter.
            LabValueDateTime = labValue.StartDateTime.ToLocalTime().ToString(DateTimeFormatConverter.DisplayFormat);
        }

        private async void ExecuteDeleteLabValueCommand()
        {
            try
            {
                // The result is true only for the "Yes" button; Cancel gives false and the method
                // ends with no API call and no navigation.
                var result = await _pageDialogService.DisplayAlertAsync(GlobalUtils.Instance.TranslateKeyText("Misc.Delete", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), GlobalUtils.Instance.TranslateKeyText("sensorModule.LabValue.DeleteLabValueConfirmation", GlobalVariables.LanguageResourceIds.SENSORMODULE), GlobalUtils.Instance.TranslateKeyText("Misc.Yes", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), GlobalUtils.Instance.TranslateKeyText("Misc.Cancel", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
                if (result)
                {
                    LoaderPageHandler.Instance.StartLoader(GlobalUtils.Instance.TranslateKeyText("Misc.Loader.UpdatingText", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
                    // When no lab value was bound, the null-conditional passes null as the id. A
                    // true result leads back to the list and a false one leads to the error alert.
                    if (await APIController.Instance.DeleteLabValueAsync(_eachLabValue?.LabValueId.ToString()))
                    {
                        // The loader is stopped before navigating or alerting, so it does not sit
                        // over the next page or dialog; finally stops it again on every path,
                        // including cancel and exceptions.
                        LoaderPageHandler.Instance.StopLoader();
                        // The list reads the lab values again when it is shown.
                        await _navigationService.GoBackAsync();
                    }
                    else
                    {
                        LoaderPageHandler.Instance.StopLoader();
                        await DisplayAlert(GlobalUtils.Instance.TranslateKeyText("Misc.Error", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), GlobalUtils.Instance.TranslateKeyText("Misc.SomethingWentWrong", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), GlobalUtils.Instance.TranslateKeyText("Misc.Ok", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is passed on, and the page stays open, so the user
                // can try the delete again.
                RaiseException(ex.Message);
            }
            finally
            {
                LoaderPageHandler.Instance.StopLoader();
            }
        }
        #endregion--Private methods--

        #region--Overrides--

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            PageTitle = GlobalUtils.Instance.TranslateKeyText("sensorModule.pageTitle.LabValueDetail", GlobalVariables.LanguageResourceIds.SENSORMODULE);
            FacilityName = StorageContainer.Instance.selectedPlantName;
            // Any other content of tempValue, including null, leaves the lab fields and
            // _eachLabValue as they were, which is null on a fresh instance.
            if (StorageContainer.Instance.tempValue is EachLabValue labValue)
            {
                BindLabValue(labValue);
            }
        }
        #endregion--Overrides--
    }
}
