/*
 * Loads a sensor's settings from the API each time its page is navigated to and exposes them as
 * bound text. The request uses the IoT id from the shared StorageContainer.Instance.newliveValue.
 * The reply is kept in SensorData and copied field by field into string properties, and each
 * min-max range is joined into one line of text by a formatting helper.
 */
using BralaRa.Common.Core;
using BralaRa.Common.SharedResources;
using BralaRa.Common.Utilities;
using BralaRa.Model;
using BralaRa.Services;
using System;

namespace BralaRa.ViewModels.SensorDetails.SensorSettings
{
   /// <summary>
   /// Unlike the menu page, this view model loads in OnNavigatedTo, so each navigation to an
   /// existing instance repeats the request.
   /// </summary>
   public class SensorSettingsPageViewModel: VMBase
    {
        #region Private Variables
        private string _sensorName;
        private string _facilityName;
        private string _pageTitle;
        /// <summary>
        /// Holds the latest reply from GetSensorSettingsDataAsync. Each request replaces it,
        /// possibly with null.
        /// </summary>
        private SensorData _sensorData = null;
        private string _modelName;
        private string _sensorSerialNumber;
        private string _softwareVersion;
        private string _measuringMode;
        private string _minMaxSubValue;
        private string _minMaxMainValue;
        private string _mainValueMeasuringRange;
        private string _mainValueUoM;
        private string _subValueMeasuringRange;
        private string _subValueUoM;
        private bool _isSubValueAvailable;
        #endregion
        #region Public Properties
        public string SensorName
        {
            get => _sensorName;
            set
            {
                if (_sensorName != value)
                {
                    _sensorName = value;
                    RaisePropertyChanged(nameof(SensorName));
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
                    RaisePropertyChanged(nameof(FacilityName));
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
                    RaisePropertyChanged(nameof(PageTitle));
                }
            }
        }

        public SensorData SensorData
        {
            get => _sensorData;
            set
            {
                // There is no equality check, so every assignment raises PropertyChanged,
                // including null over null.
                _sensorData = value;
                RaisePropertyChanged(nameof(SensorData));
            }
        }
        public string ModelName
        {
            get => _modelName;
            set
            {
                if (_modelName != value)
                {
                    _modelName = value;
                    RaisePropertyChanged(nameof(ModelName));
                }
            }
        }
        public string SensorSerialNumber
        {
            get => _sensorSerialNumber;
            set
            {
                if (_sensorSerialNumber != value)
                {
                    _sensorSerialNumber = value;
                    RaisePropertyChanged(nameof(SensorSerialNumber));
                }
            }
        }
        public string SoftwareVersion
        {
            get => _softwareVersion;
            set
            {
                if (_softwareVersion != value)
                {
                    _softwareVersion = value;
                    RaisePropertyChanged(nameof(SoftwareVersion));
                }
            }
        }
        public string MeasuringMode
        {
            get => _measuringMode;
            set
            {
                if (_measuringMode != value)
                {
                    _measuringMode = value;
                    RaisePropertyChanged(nameof(MeasuringMode));
                }
            }
        }

        public string MinMaxSubValue
        {
            get => _minMaxSubValue;
            set
            {
                if (_minMaxSubValue != value)
                {
                    _minMaxSubValue = value;
                    RaisePropertyChanged(nameof(MinMaxSubValue));
                }
            }
        }
        public string MinMaxMainValue
        {
            get => _minMaxMainValue;
            set
            {
                if (_minMaxMainValue != value)
                {
                    _minMaxMainValue = value;
                    RaisePropertyChanged(nameof(MinMaxMainValue));
                }
            }
        }
        public string MainValueMeasuringRange
        {
            get => _mainValueMeasuringRange;
            set
            {
                if (_mainValueMeasuringRange != value)
                {
                    _mainValueMeasuringRange = value;
                    RaisePropertyChanged(nameof(MainValueMeasuringRange));
                }
            }
        }
        public string MainValueUoM
        {
            get => _mainValueUoM;
            set
            {
                if (_mainValueUoM != value)
                {
                    _mainValueUoM = value;
                    RaisePropertyChanged(nameof(MainValueUoM));
                }
            }
        }
        public string SubValueMeasuringRange
        {
            get => _subValueMeasuringRange;
            set
            {
                if (_subValueMeasuringRange != value)
                {
                    _subValueMeasuringRange = value;
                    RaisePropertyChanged(nameof(SubValueMeasuringRange));
                }
            }
        }
        public string SubValueUoM
        {
            get => _subValueUoM;
            set
            {
                if (_subValueUoM != value)
                {
                    _subValueUoM = value;
                    RaisePropertyChanged(nameof(SubValueUoM));
                }
            }
        }
        public bool IsSubValueAvailable
        {
            get => _isSubValueAvailable;
            set
            {                
                // Also notifies on every assignment. Only true is ever assigned in this class, so
                // after one reply with a sub-value range, later replies without one leave it true
                // on that instance.
                _isSubValueAvailable = value;
                RaisePropertyChanged(nameof(IsSubValueAvailable));
            }
        }
        #endregion
        /// <summary>
        /// Nothing loads here; all loading waits for OnNavigatedTo.
        /// </summary>
        public SensorSettingsPageViewModel(Prism.Navigation.INavigationService navigationService) : base(navigationService)
        {
        }

        #region Private Functions

        /// <summary>
        /// This is async void and nothing awaits it, so every exception has to be handled inside.
        /// The finally block stops the loader on every path, including a null IoT id and a failed
        /// request.
        /// </summary>
        private async void GetSensorSettingsData()
        {
            try
            {
                LoaderPageHandler.Instance.StartLoader(GlobalUtils.Instance.TranslateKeyText("Misc.Loader.LoadingText", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE),null, "");
                // A null newliveValue throws here. The catch passes the message to RaiseException,
                // and the finally still stops the loader.
                string iotId = StorageContainer.Instance.newliveValue.SensorEquipmentIotId;
                // When the IoT id is null no request is made, and every bound field keeps its
                // previous value.
                if(iotId != null)
                {
                    // The awaited reply goes through the SensorData setter, so the view is
                    // notified before the fields below are copied.
                    SensorData = await APIController.Instance.GetSensorSettingsDataAsync(iotId);
                    if(SensorData != null)
                    {
                        // A null Name leaves SensorName unchanged, and nothing else in this class
                        // sets it, so it can stay null.
                        if(SensorData.Name!=null)
                        {
                            SensorName = SensorData.Name;
                        }
                        ModelName = SensorData.Model;
                        SensorSerialNumber = SensorData.SerialNo;
                        MeasuringMode = SensorData.MeasuringMode;
                        SoftwareVersion = SensorData.SwVersion;
                        // Each range is optional. When RangeMp is null, the main unit and min-max
                        // text keep their earlier values.
                        if (SensorData.RangeMp != null)
                        {
                            MainValueUoM = SensorData.RangeMp.UoM;
                            MinMaxMainValue = FormatRangeValuesWithoutUoM(SensorData.RangeMp);
                        }
                        if (SensorData.RangeSp != null)
                        {
                            // The flag is set before the sub-value unit and text are filled.
                            IsSubValueAvailable = true;
                            SubValueUoM = SensorData.RangeSp.UoM;
                            MinMaxSubValue = FormatRangeValuesWithoutUoM(SensorData.RangeSp);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message text is passed to the base class's RaiseException; the
                // exception object itself is not passed on.
                RaiseException(ex.Message);
            }
            finally
            {
                LoaderPageHandler.Instance.StopLoader();
            }
        }

        /// <summary>
        /// Joins Min and Max with " ... ", then adds a space and the unit. For example, Min 0, Max
        /// 14 and UoM pH give "0 ... 14 pH". A null rangeValue throws.
        /// </summary>
        private string FormatRangeValues(Model.Range rangeValue)
        {
            return rangeValue.Min.ToString()+" ... " + rangeValue.Max.ToString() + " "+ rangeValue.UoM;
        }

        /// <summary>
        /// Same as FormatRangeValues but without the unit, which GetSensorSettingsData stores
        /// separately in the UoM properties. Min 0 and Max 14 give "0 ... 14".
        /// </summary>
        private string FormatRangeValuesWithoutUoM(Model.Range rangeValue)
        {
            return rangeValue.Min.ToString() + " ... " + rangeValue.Max.ToString();
        }
        /// <summary>
        /// Synchronous, so it finishes before the settings reply arrives.
        /// </summary>
        private void BindNavigationBarItems()
        {
            PageTitle = GlobalUtils.Instance.TranslateKeyText("sensorModule.pageTitle.SensorSettings", GlobalVariables.LanguageResourceIds.SENSORMODULE);
            FacilityName = StorageContainer.Instance.selectedPlantName;
           
        }

        #endregion
        #region Overriden Functions
        public override void OnNavigatedTo(Prism.Navigation.INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Called before BindNavigationBarItems, but it is async void and returns at its first
            // await. The title and facility are therefore set while the request is still running.
            GetSensorSettingsData();
            BindNavigationBarItems();
        }

        public override void OnNavigatedFrom(Prism.Navigation.INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
        }

        #endregion
    }
}
