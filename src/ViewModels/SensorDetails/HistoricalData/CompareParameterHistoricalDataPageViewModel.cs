/*
 * Plots and tabulates one sensor's historical readings beside a second, user-chosen sensor
 * parameter over a chosen date range. On construction it loads the plant's comparable sensors into
 * ParameterList as "Id, Model, Name" entries and maps each "Id, Model" to its equipment ids, and
 * picking an entry rebuilds comparableSensor. A refresh checks both sensors' creation times, then
 * fetches graph points for the whole range and table rows for the start day. It builds an OxyPlot
 * model with a left and a right Y axis and merges both sensors' rows into one time-sorted list.
 * Previous and Next move the table one day at a time and refetch both sensors, while
 * currentPageNumber decides which arrows are enabled.
 */
using static BralaRa.Common.Core.GlobalVariables;
using BralaRa.Common.SharedResources;
using BralaRa.Common.Utilities;
using BralaRa.Model;
using BralaRa.Services;
using IdentityModel;
using Newtonsoft.Json.Linq;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using static BralaRa.Common.Utilities.SensorMappingUtils;
namespace BralaRa.ViewModels.SensorDetails.HistoricalData
{
    /// <summary>
    /// Builds on VMBase, whose RaisePropertyChanged, RaiseException and DisplayAlert are used
    /// throughout. Each property raises its change notice by a literal name string, so renaming a
    /// property means changing that string as well.
    /// </summary>
    public class CompareParameterHistoricalDataPageViewModel : VMBase
    {
        private OxyPlot.PlotModel _multipleLineCurve;
        /// <summary>
        /// Zero-based count of days the table has moved from its first page. Next adds one,
        /// Previous subtracts one and SetInitialPaginationIconStatus resets it to 0. ToggleButtons
        /// compares it with the whole days between SelectedStartDate and SelectedEndDate.
        /// </summary>
        int currentPageNumber;
        int totalItems;
        int itemsRemaining;
        int lastPageNumber;
        string _sensorName, _facilityName, _pageTitle;
        DateTime _selectedDate;
        DateTime _endMinimumDate, _startMaximumDate, _endMaximumDate;
        string _startDate;
        string _endDate;
        ObservableCollection<string> _parameterList;
        ObservableCollection<DataSet> _allTabularDataPoints;
        string _dataSetsCountInfo;
        bool _nextButtonEnableState;
        bool _previousButtonEnableState;
        string _selectedComponent;
        string _comparableComponent;
        string _comparableParameter;
        bool _isTableViewVisible;
        bool _isGraphViewVisible = true;
        bool _isPaginationLayoutVisible;
        ImageSource _imgSrcHistoricalData, _iconPaginationNext, _iconPaginationPrevious;
        /// <summary>
        /// Maps each listed sensor's "Id, Model" text, with the comma and space used in
        /// ParameterList, to "EquipmentId,EquipmentIotId" with no space. SetComparableSensorValues
        /// rebuilds the key from a picked entry and splits the value back into its two ids. The map
        /// is replaced whenever GetComparableParametersList gets a sensor list.
        /// </summary>
        Dictionary<string, string> sensorListwithEquipmentIotIds = new Dictionary<string, string>();
        /// <summary>
        /// Replaced in the constructor by the stored live value. Its model name and IoT id go into
        /// every fetch for the left axis and the first table column.
        /// </summary>
        public LiveDashboardUIBindingModel selectedSensor = new LiveDashboardUIBindingModel();
        /// <summary>
        /// Rebuilt on each ComparableComponent change with only the equipment id, IoT id and model
        /// name set, so its SensorName stays unset. Its fetches feed the right axis and the second
        /// table column.
        /// </summary>
        public LiveDashboardUIBindingModel comparableSensor = new LiveDashboardUIBindingModel();
        List<DataSet> TabularDataList;
        /// <summary>
        /// Holds rows from the selected sensor only, each with ComparableComponentMainValue null.
        /// ComparableSensorTabularData holds the comparable sensor's rows with the opposite value
        /// null. MergeBothColumnsToTableView concatenates both into TableDataList and sorts by
        /// epochTime.
        /// </summary>
        List<TableData> SelectedSensorTabularData;
        List<TableData> ComparableSensorTabularData;
        List<TableData> TableDataList;
        /// <summary>
        /// Filled point by point by the Add...DataSource methods and handed by reference to the
        /// line series as ItemsSource, so the points must be in place before
        /// CreateMultipleLineChart runs.
        /// </summary>
        List<Item> _graphPrimaryLineSeriesDataSource;
        List<SecondaryItem> _graphSecondaryLineSeriesDataSource;
        ObservableCollection<SensorListResponseModel.EachSensorModel> _sensorList;
        TableViewDataModel _allTabularData;
        GraphViewDataModel _allGraphData;
        string _parameterName;
        SensorCreationDate _sensorCreationDate;
        SensorCreationDate _sensorCreationDateResponse;
        ICommand _iconGraphTableSwapViewCommand, _nextButtonCommand, _previousButtonCommand, _iconRefreshTapped;
        public PlotModel MultipleLineCurve
        {
            get { return _multipleLineCurve; }
            set
            {
                if (_multipleLineCurve != value)
                {
                    _multipleLineCurve = value;
                    RaisePropertyChanged("MultipleLineCurve");
                }
            }
        }
        public string SensorName
        {
            get { return _sensorName; }
            set
            {
                if (_sensorName != value)
                {
                    _sensorName = value;
                    RaisePropertyChanged("SensorName");
                }
            }
        }
        public string FacilityName
        {
            get { return _facilityName; }
            set
            {
                if (_facilityName != value)
                {
                    _facilityName = value;
                    RaisePropertyChanged("FacilityName");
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
                    RaisePropertyChanged("PageTitle");
                }
            }
        }
        public DateTime SelectedDate
        {
            get { return _selectedDate;}
            set 
            {
                if (_selectedDate != value)
                {
                    _selectedDate = value;
                    RaisePropertyChanged("SelectedDate");
                }
            }
        }
        public DateTime EndMinimumDate
        {
            get { return _endMinimumDate;}
            set 
            {
                if (_endMinimumDate != value)
                {
                    _endMinimumDate = value;
                    RaisePropertyChanged("EndMinimumDate");
                }
            }
        }
        public DateTime StartMaximumDate
        {
            get { return _startMaximumDate;}
            set 
            {
                if (_startMaximumDate != value)
                {
                    _startMaximumDate = value;
                    RaisePropertyChanged("StartMaximumDate");
                }
            }
        }
        public DateTime EndMaximumDate
        {
            get { return _endMaximumDate;}
            set 
            {
                if (_endMaximumDate != value)
                {
                    _endMaximumDate = value;
                    RaisePropertyChanged("EndMaximumDate");
                }
            }
        }
        public string StartDate
        {
            get { return _startDate; }
            set
            {
                if (_startDate != value)
                {
                    _startDate = value;
                    RaisePropertyChanged("StartDate");
                    // A changed start date re-derives the end picker's bounds and SelectedDate,
                    // after the change notice and only when the text differs. The text must be in
                    // dd-MMM-yyyy form, otherwise UpdateEndDateValues catches the parse error and
                    // leaves both bounds at today.
                    UpdateEndDateValues(value);
                }
            }
        }
        public string EndDate
        {
            get { return _endDate; }
            set
            {
                if (_endDate != value)
                {
                    _endDate = value;
                    RaisePropertyChanged("EndDate");
                }
            }
        }
        public ObservableCollection<string> ParameterList
        {
            get { return _parameterList; }
            set
            {
                _parameterList = value;
                RaisePropertyChanged("ParameterList");
            }
        }
        public ObservableCollection<DataSet> AllTabularDataPoints
        {
            get { return _allTabularDataPoints; }
            set
            {
                _allTabularDataPoints = value;
                RaisePropertyChanged("AllTabularDataPoints");
            }
        }
        public string DataSetsCountInfo
        {
            get { return _dataSetsCountInfo; }
            set
            {
                if (_dataSetsCountInfo != value)
                {
                    _dataSetsCountInfo = value;
                    RaisePropertyChanged("DataSetsCountInfo");
                }
            }
        }
        public bool NextButtonEnableState
        {
            get { return _nextButtonEnableState; }
            set
            {
                if (_nextButtonEnableState != value)
                {
                    _nextButtonEnableState = value;
                    RaisePropertyChanged("NextButtonEnableState");
                }
            }
        }
        public bool PreviousButtonEnableState
        {
            get { return _previousButtonEnableState; }
            set
            {
                if (_previousButtonEnableState != value)
                {
                    _previousButtonEnableState = value;
                    RaisePropertyChanged("PreviousButtonEnableState");
                }
            }
        }
        public string SelectedComponent
        {
            get { return _selectedComponent; }
            set
            {
                if (_selectedComponent != value)
                {
                    // Removes every occurrence of "none", so a header whose unit is "none" yields
                    // "Flow\n (  )". A null value reaches Contains and throws, so callers always
                    // pass a built label.
                    if (value.Contains("none"))
                    {
                        value = value.Replace("none", string.Empty);
                    }
                    _selectedComponent = value;
                    RaisePropertyChanged("SelectedComponent");
                }
            }
        }
        public string ComparableComponent
        {
            get { return _comparableComponent; }
            set
            {
                if (_comparableComponent != value)
                {
                    _comparableComponent = value;
                    // comparableSensor is rebuilt before the change notice, so anything reacting
                    // to the notice already sees the new ids. The value is expected in
                    // ParameterList's "Id, Model, Parameter" form.
                    SetComparableSensorValues(value);
                    RaisePropertyChanged("ComparableComponent"); 
                }
            }
        }
        /// <summary>
        /// Given "7, AB, Humidity", the split yields "7", " AB" and " Humidity", so the model name
        /// becomes "AB". "7" + "," + " AB" rebuilds the key "7, AB", and the stored
        /// "EquipmentId,EquipmentIotId" is split into its two ids. A value with fewer than two
        /// comma parts, or one whose key is not in the map, throws here and so from the
        /// ComparableComponent setter.
        /// </summary>
        void SetComparableSensorValues(string selectedComparableSensor) 
        {
            var comparableSensorString = selectedComparableSensor.Split(',');
            string sensorModelName = comparableSensorString[1].Trim();
            var comparableEachSensor = sensorListwithEquipmentIotIds[(comparableSensorString[0] + "," + comparableSensorString[1]).Trim()].Split(',');
            string comparableSensorEquipmentId = comparableEachSensor[0]; string comparableEquipmentIotId =  comparableEachSensor[1];
            comparableSensor = new LiveDashboardUIBindingModel 
            {
                SensorEquipmentId = comparableSensorEquipmentId,
                SensorEquipmentIotId = comparableEquipmentIotId,
                SensorModelName = sensorModelName
            };
        }
        public string ComparableParameter
        {
            get { return _comparableParameter; }
            set
            {
                if (_comparableParameter != value)
                {
                    if (value.Contains("none"))
                    {
                        value = value.Replace("none", string.Empty);
                    }
                    _comparableParameter = value;
                    RaisePropertyChanged("ComparableParameter");
                }
            }
        }
        /// <summary>
        /// These are file names returned as strings. Assigning them to the ImageSource properties
        /// uses Xamarin.Forms' implicit conversion from string to ImageSource.
        /// </summary>
        public static string iconTableView { get { return "icon_listview_blue.png"; } }
        public static string iconGraphView { get { return "icon_graph_dark_blue.png"; } }
        public static string iconPaginationNextBlue{ get { return "icon_arrow_next_blue.png"; } }
        public static string iconPaginationNextGrey { get { return "icon_arrow_next_grey.png"; } }
        public static string iconPaginationPreviousBlue { get { return "icon_arrow_previous_blue.png"; } }
        public static string iconPaginationPreviousGrey{ get { return "icon_arrow_previous_grey.png"; } }
        /// <summary>
        /// The graph starts visible, because its field defaults to true, and the table starts
        /// hidden. ExecuteIconGraphTableSwapViewCommand always sets the two flags to opposite
        /// values.
        /// </summary>
        public bool IsTableViewVisible
        {
            get { return _isTableViewVisible; }
            set 
            {
                if (_isTableViewVisible != value)
                {
                    _isTableViewVisible = value;
                    RaisePropertyChanged("IsTableViewVisible");
                }
            }
        }
        public bool IsGraphViewVisible
        {
            get { return _isGraphViewVisible; }
            set 
            {
                if (_isGraphViewVisible != value)
                {
                    _isGraphViewVisible = value;
                    RaisePropertyChanged("IsGraphViewVisible");
                }
            }
        }
        public bool IsPaginationLayoutVisible
        {
            get { return _isPaginationLayoutVisible; }
            set 
            {
                if (_isPaginationLayoutVisible != value)
                {
                    _isPaginationLayoutVisible = value;
                    RaisePropertyChanged("IsPaginationLayoutVisible");
                }
            }
        }
        public ImageSource ImgSrcHistoricalData
        {
            get { return _imgSrcHistoricalData; }
            set
            {
                if (_imgSrcHistoricalData != value)
                {
                    _imgSrcHistoricalData = value;
                    RaisePropertyChanged("ImgSrcHistoricalData");
                }
            }
        }
        public ImageSource IconPaginationNext
        {
            get { return _iconPaginationNext; }
            set
            {
                if (_iconPaginationNext != value)
                {
                    _iconPaginationNext = value;
                    RaisePropertyChanged("IconPaginationNext");
                }
            }
        }
        public ImageSource IconPaginationPrevious
        {
            get { return _iconPaginationPrevious; }
            set
            {
                if (_iconPaginationPrevious != value)
                {
                    _iconPaginationPrevious = value;
                    RaisePropertyChanged("IconPaginationPrevious");
                }
            }
        }
         /// <summary>
         /// Assigning a new list raises a notice, but the Add... methods append to the existing
         /// list without one. The plot only shows them once CreateMultipleLineChart builds a model
         /// over the list.
         /// </summary>
         public List<Item> GraphPrimaryLineSeriesDataSource
        {
            get { return _graphPrimaryLineSeriesDataSource; }
            set
            {
                if (_graphPrimaryLineSeriesDataSource != value)
                {
                    _graphPrimaryLineSeriesDataSource = value;
                    RaisePropertyChanged("GraphPrimaryLineSeriesDataSource");
                }
            }
        }
        public List<SecondaryItem> GraphSecondaryLineSeriesDataSource
        {
            get { return _graphSecondaryLineSeriesDataSource; }
            set
            {
                if (_graphSecondaryLineSeriesDataSource != value)
                {
                    _graphSecondaryLineSeriesDataSource = value;
                    RaisePropertyChanged("GraphSecondaryLineSeriesDataSource");
                }
            }
        }
        public ObservableCollection<SensorListResponseModel.EachSensorModel> SensorList
        {
            get { return _sensorList; }
            set
            {
                if (_sensorList != value)
                {
                    _sensorList = value;
                    RaisePropertyChanged("SensorList");
                }
            }
        }
        public TableViewDataModel AllTabularData
        {
            get { return _allTabularData; }
            set
            {
                if (_allTabularData != value)
                {
                    _allTabularData = value;
                    RaisePropertyChanged("AllTabularData");
                }
            }
        }
        public GraphViewDataModel AllGraphData
        {
            get { return _allGraphData; }
            set
            {
                if (_allGraphData != value)
                {
                    _allGraphData = value;
                    RaisePropertyChanged("AllGraphData");
                }
            }
        }
        public string ParameterName
        {
            get { return _parameterName; }
            set
            {
                if (_parameterName != value)
                {
                    _parameterName = value;
                    RaisePropertyChanged("ParameterName");
                }
            }
        }
        public SensorCreationDate SensorCreationDate
        {
            get { return _sensorCreationDate; }
            set
            {
                if (_sensorCreationDate != value)
                {
                    _sensorCreationDate = value;
                    RaisePropertyChanged("SensorCreationDate");
                }
            }
        }
        public SensorCreationDate SensorCreationDateResponse
        {
            get { return _sensorCreationDateResponse; }
            set
            {
                if (_sensorCreationDateResponse != value)
                {
                    _sensorCreationDateResponse = value;
                    RaisePropertyChanged("SensorCreationDateResponse");
                }
            }
        }
        private string lastSelectedTempUnit { get; set; }
        /// <summary>
        /// Set by VerifySelectedSensorCreationTime from the creation-date response. It decides the
        /// sensor's validity and can clip the first table page so it starts at the creation time.
        /// </summary>
        public DateTime selectedSensorCreationDateTime { get; set; }
        public DateTime comparableSensorCreationDateTime { get; set; }
        /// <summary>
        /// Local date of the day the table currently shows. A refresh sets it to SelectedStartDate,
        /// Previous and Next move it by one day, and MergeBothColumnsToTableView resets it to the
        /// local date of the earliest merged row. Page labels and no-data alerts print it.
        /// </summary>
        public DateTime TabularViewSelectedDate { get; set; }
        /// <summary>
        /// SelectedStartDate is midnight of the start day and SelectedEndDate is 23:59 of the end
        /// day. Both are set only in UpdateGraphAndTableValues and bound the paging checks and
        /// ToggleButtons.
        /// </summary>
        public DateTime SelectedStartDate { get; set; }
        public DateTime SelectedEndDate { get; set; }
        /// <summary>
        /// True when the sensor's creation time lies strictly before SelectedEndDate. Only the two
        /// Verify methods write these flags.
        /// </summary>
        public bool IsSelectedSensorValid { get; private set; }
        public bool IsComparableSensorValid { get; private set; }
        /// <summary>
        /// Each command is created on first read and cached in its field, so every later read of
        /// the property returns the same instance.
        /// </summary>
        public ICommand IconGraphTableSwapViewCommand => _iconGraphTableSwapViewCommand ?? (_iconGraphTableSwapViewCommand = new Command(() => { ExecuteIconGraphTableSwapViewCommand(); }));
        public ICommand NextButtonCommand => _nextButtonCommand ?? (_nextButtonCommand = new Command(() => { ExecuteNextButtonClickedCommand(); }));
        public ICommand PreviousButtonCommand => _previousButtonCommand ?? (_previousButtonCommand = new Command(() => { ExecutePreviousButtonClickedCommand(); }));
        public ICommand IconRefreshTapped => _iconRefreshTapped ?? (_iconRefreshTapped = new Command(() => { ExecuteIconRefreshTappedCommand(); }));
        public CompareParameterHistoricalDataPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            // selectedSensor must be set before GetComparableParametersList runs, because that
            // method compares IoT ids with it to drop the selected sensor's main-value entry.
            selectedSensor = StorageContainer.Instance.newliveValue;
            // Fire-and-forget: the constructor returns before ParameterList is filled. It is filled on
            // the main thread, where the picker bound to it reads it.
            Device.BeginInvokeOnMainThread(async () => {
                await GetComparableParametersList();
            });
            GlobalUtils.Instance.ShowOnlineMessage(GlobalUtils.Instance.TranslateKeyText("sensorModule.HistoricalData.LandscapeViewMessage", LanguageResourceIds.SENSORMODULE), 5);
            SetInitialStartandEndDates();
            ImgSrcHistoricalData = iconTableView;
            SetInitialPaginationIconStatus();
            // lastSelectedTempUnit stays null until this read completes. The temperature label and
            // conversion code call Equals on it. A unit never stored counts as °F, as on the
            // settings page.
            Task.Run(async () => {
                await GetLastSelectedTempUnit();
            });
        }
        private async Task GetLastSelectedTempUnit() 
        {
            lastSelectedTempUnit = await SecureStorage.GetAsync("TempUnitSelected") ?? "°F";
        }
        void SetInitialStartandEndDates()
        {
            try
            {
                // EndDate is set first to today and StartDate to yesterday. The StartDate setter
                // then runs UpdateEndDateValues, which replaces the SelectedDate set here with
                // midnight of yesterday and bounds the end picker from today to today. A
                // StartMaximumDate of yesterday keeps at least one day between start and end.
                SelectedDate = DateTime.Now;
                EndDate = DateTime.Today.ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture);
                StartDate = DateTime.Today.AddDays(-1).ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture);
                StartMaximumDate = DateTime.Today.AddDays(-1);
            }
            catch(Exception e)
            {
                RaiseException(e.Message);
            }
        }
        /// <summary>
        /// Runs as async void from the refresh command without being awaited, so the command
        /// returns at the first await. It starts the loader, rebuilds both range bounds from the
        /// text dates and picks an interval. It then checks both creation times and fetches graph
        /// and table data for each valid sensor in turn. The Verify calls must come first, because
        /// the fetches read the validity flags and creation times they set.
        /// </summary>
        async void UpdateGraphAndTableValues()
        {
            try
            {
                LoaderPageHandler.Instance.StartLoader(GlobalUtils.Instance.TranslateKeyText("sensorModule.HistoricalData.Refreshing", LanguageResourceIds.SENSORMODULE));
                // All three values must be set. A null date skips straight to the finally, which
                // still rebuilds the chart and table from whatever lists already exist.
                if (StartDate != null && EndDate != null && ComparableComponent != null)
                {
                    // Reparses the dd-MMM-yyyy text and reformats it as MM dd yyyy.
                    // Convert.ToDateTime reads that under the invariant culture as the same day at
                    // midnight.
                    var startDateString = DateTime.ParseExact(StartDate, "dd-MMM-yyyy", CultureInfo.InvariantCulture).ToString("MM dd yyyy");
                    SelectedStartDate = Convert.ToDateTime(startDateString, CultureInfo.InvariantCulture);
                    TabularViewSelectedDate = SelectedStartDate;
                    var endDateString = DateTime.ParseExact(EndDate, "dd-MMM-yyyy", CultureInfo.InvariantCulture).ToString("MM dd yyyy");
                    SelectedEndDate = Convert.ToDateTime(endDateString, CultureInfo.InvariantCulture);
                    // 1439 minutes is 23 h 59 m, so SelectedEndDate is the last minute of the end
                    // day. For example, start day 1 and end day 3 give a span of 2 days 23:59,
                    // whose Days value is 2.
                    SelectedEndDate = SelectedEndDate.AddMinutes(1439);
                    var daysto = (SelectedEndDate - SelectedStartDate );
                    string interval = string.Empty;
                    // Keyed on the span's whole days. 1 or less gives DAY, 2 to 7 WEEK, 8 to 14
                    // FORTNIGHT, 15 to 63 MONTH, and 64 or more UNKNOWN. For example, yesterday to
                    // today spans 1 day 23:59 and gives DAY. The end picker allows at most two
                    // months past the start, which stays under 64 days.
                    switch(daysto.Days)
                    {
                        case var expr when (expr <= 1):
                            interval = "DAY";
                            break;
                        case var expr when (expr > 1 && expr < 8):
                            interval = "WEEK";
                            break;
                        case var expr when (expr > 7 && expr < 15):
                            interval = "FORTNIGHT";
                            break;
                        case var expr when (expr > 14 && expr < 64):
                            interval = "MONTH";
                            break;
                        default:
                            interval = "UNKNOWN";
                            break;
                    }
                    // Both checks run before any fetch. Each overwrites
                    // SensorCreationDateResponse, so afterwards it holds the comparable sensor's
                    // response.
                    await VerifySelectedSensorCreationTime(selectedSensor.SensorEquipmentId);
                    await VerifyComparableSensorCreationTime(comparableSensor.SensorEquipmentId);
                    // A valid sensor gets its whole-range graph points and its first-day table
                    // rows. An invalid one gets an alert with its creation time and empty graph
                    // and table lists, so points from an earlier refresh are not plotted again.
                    if (IsSelectedSensorValid)
                    {
                        await GetDataSetsforSelectedSensorGraphView(SelectedStartDate, SelectedEndDate, interval);
                        await GetDataSetsforSelectedSensorTableView(SelectedStartDate);
                    }
                    else
                    {
                        await DisplayAlert("Sensor data doesn't not exist", $"{selectedSensor.SensorName}{(!string.IsNullOrEmpty(selectedSensor.SensorModelName)?" ( "+selectedSensor.SensorModelName+" ) ":string.Empty)} sensor was created on : {selectedSensorCreationDateTime.ToString("dd-MMM-yyyy hh:mm tt")}. Hence no previous data recorded before sensor creation time.", "Ok");
                        GraphPrimaryLineSeriesDataSource = new List<Item>();
                        SelectedSensorTabularData = new List<TableData>();
                    }
                    if(IsComparableSensorValid)
                    {
                        await GetDataSetsforComparableSensorGraphView(SelectedStartDate, SelectedEndDate, interval);
                        await GetDataSetsforComparableSensorTableView(SelectedStartDate);
                    }
                    else
                    {
                        await DisplayAlert("Sensor data doesn't not exist", $"{ComparableComponent}  : sensor was created on : {comparableSensorCreationDateTime.ToString("dd-MMM-yyyy hh:mm tt")}. Hence no previous data recorded before sensor creation time.", "Ok");
                        GraphSecondaryLineSeriesDataSource = new List<SecondaryItem>();
                        ComparableSensorTabularData = new List<TableData>();
                        // Clearing ComparableParameter also empties the right axis title, the
                        // series title and the axis key used when the chart is rebuilt in the
                        // finally.
                        ComparableParameter = string.Empty;
                    }
                    if(!IsSelectedSensorValid && !IsComparableSensorValid)
                    {
                        AllTabularDataPoints = new ObservableCollection<DataSet>();
                        IsPaginationLayoutVisible = false;
                        MultipleLineCurve = new PlotModel(); 
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception above, including one from the creation-date requests, shows its
                // message and clears the table and pagination. The finally then runs just as it
                // does on success.
                RaiseException(e.Message);
                AllTabularDataPoints = new ObservableCollection<DataSet>();
                IsPaginationLayoutVisible = false;
                MultipleLineCurve = new PlotModel();
            }
            finally
            {
                // Runs on every path. The chart is rebuilt from the current primary and secondary
                // point lists and the table from the two TableData lists, then the loader stops.
                MultipleLineCurve = CreateMultipleLineChart();
                MergeBothColumnsToTableView();
                LoaderPageHandler.Instance.StopLoader();
            }
        }
        /// <summary>
        /// Reads the stored "sub" value, drops its first six characters and requests the
        /// equipment's creation date with the result; a null value is passed on as null. The tick
        /// comparison needs SelectedEndDate already set. For example, a sensor created at 10:00 on
        /// the end day is valid because 10:00 is before 23:59, while one created the next day is
        /// not.
        /// </summary>
        async Task VerifySelectedSensorCreationTime(string selectedSensorEquipmentId)
        {
            string userId = await SecureStorage.GetAsync("sub");
            userId = userId?.Substring(6);
            SensorCreationDateResponse = await APIController.Instance.GetEquipmentCreationDate(selectedSensorEquipmentId, userId);
            selectedSensorCreationDateTime = SensorCreationDateResponse.CreateDate;
            if (selectedSensorCreationDateTime.Ticks < SelectedEndDate.Ticks)
            {
                IsSelectedSensorValid = true;
            }
            else
            {
                IsSelectedSensorValid = false;
            }
        }
        /// <summary>
        /// Same steps as VerifySelectedSensorCreationTime, but it writes
        /// comparableSensorCreationDateTime and IsComparableSensorValid and shares
        /// SensorCreationDateResponse with that method.
        /// </summary>
        async Task VerifyComparableSensorCreationTime(string comparableSensorEquipmentId)
        {
            string userId = await SecureStorage.GetAsync("sub");
            userId = userId?.Substring(6);
            SensorCreationDateResponse = await APIController.Instance.GetEquipmentCreationDate(comparableSensorEquipmentId, userId);
            comparableSensorCreationDateTime = SensorCreationDateResponse.CreateDate;
            if (comparableSensorCreationDateTime.Ticks < SelectedEndDate.Ticks)
            {
                IsComparableSensorValid = true;
            }
            else
            {
                IsComparableSensorValid = false;
            }
        }
        /// <summary>
        /// Only this command starts a full load. UpdateGraphAndTableValues is not awaited, so the
        /// pagination reset below runs as soon as that method first awaits, before any data
        /// arrives.
        /// </summary>
        void ExecuteIconRefreshTappedCommand()
        {
            if(ComparableComponent != null)
            {
                UpdateGraphAndTableValues();
                SetInitialPaginationIconStatus();
            }
            else
            {
                GlobalUtils.Instance.ShowSnackBarMessage("Please select a Sensor to compare",2);
            }
        }
        /// <summary>
        /// Switches between the two views and shows the icon of the view the button leads to: the
        /// table icon while the graph is shown, the graph icon while the table is shown.
        /// </summary>
        void ExecuteIconGraphTableSwapViewCommand()
        {
            if (IsTableViewVisible)
            {
                IsTableViewVisible = false;
                IsGraphViewVisible = true;
                ImgSrcHistoricalData = iconTableView;
            }
            else
            {
                IsTableViewVisible = true;
                IsGraphViewVisible = false;
                ImgSrcHistoricalData = iconGraphView;
            }
        }
        /// <summary>
        /// Both bounds are first set to today, so when the start text fails to parse they stay
        /// there and the error is shown. Otherwise the end may range from the day after the start
        /// to two months after it, capped at today. For example, a start ten days ago allows nine
        /// days ago up to today, and a start three months ago caps the end at one month ago.
        /// </summary>
        void UpdateEndDateValues(string startDate)
        {
            try
            {
                EndMaximumDate = DateTime.Today.Date;
                EndMinimumDate = DateTime.Today.Date;
                var intialStartDate = DateTime.ParseExact(startDate, "dd-MMM-yyyy", CultureInfo.InvariantCulture).ToString("MM dd yyyy");
                SelectedDate = Convert.ToDateTime(intialStartDate,CultureInfo.InvariantCulture);
                EndMinimumDate = SelectedDate.AddDays(1);
                EndMaximumDate = SelectedDate.AddMonths(2);
                if (EndMaximumDate > DateTime.Today)
                {
                    EndMaximumDate = DateTime.Today;
                }
            }
            catch (Exception e)
            {
                RaiseException(e.Message);
            }
        }
        /// <summary>
        /// Builds ParameterList with one "Id, Model, Name" entry per named main value and per named
        /// sub value, and maps each sensor's "Id, Model" to its ids. Both collections are replaced,
        /// not cleared. Two sensors with the same Id and Model make Dictionary.Add throw, which
        /// ends the loop with the list partly filled and shows the error.
        /// </summary>
        private async Task GetComparableParametersList()
        {
            string selectedPlantId = await SecureStorage.GetAsync("Plantid");
            try
            {
                LoaderPageHandler.Instance.StartLoader(GlobalUtils.Instance.TranslateKeyText("sensorModule.HistoricalData.Refreshing", LanguageResourceIds.SENSORMODULE));
                SensorList = await APIController.Instance.GetAllComparableSensorsListForSelectedPlant(selectedPlantId);
                if (SensorList != null)
                {
                    ParameterList = new ObservableCollection<string>();
                    sensorListwithEquipmentIotIds = new Dictionary<string, string>();
                    foreach (var x in SensorList)
                    {
                        if (x.MainValue != null && !string.IsNullOrEmpty(x.MainValue.Name))
                        {
                            ParameterList.Add(x?.Id + ", " + x?.Model + ", " + x?.MainValue?.Name);
                        }
                        if (x.SubValue != null && !string.IsNullOrEmpty(x.SubValue.Name))
                        {
                            ParameterList.Add(x?.Id + ", " + x?.Model + ", " + x?.SubValue?.Name);
                        }
                        // The sensor already on the page has its main-value entry removed again,
                        // leaving only its sub value, if any, to pick. Its id mapping is still
                        // added, so that entry resolves in SetComparableSensorValues.
                        if(string.Equals(selectedSensor?.SensorEquipmentIotId, x?.EquipmentIotId))
                        {
                            ParameterList.Remove(x?.Id + ", " + x?.Model + ", " + x.MainValue.Name);
                        }
                        sensorListwithEquipmentIotIds.Add(x?.Id + ", " + x?.Model, (x?.EquipmentId + "," + x?.EquipmentIotId));
                    }
                }
                else
                {
                    GlobalUtils.Instance.ShowSnackBarMessage(GlobalUtils.Instance.TranslateKeyText("sensorModule.AlertText.NoSensorListAvailable", LanguageResourceIds.SENSORSUBMODULE), 2);
                }
                // The loader started above is stopped on both the success and the error path.
                LoaderPageHandler.Instance.StopLoader();
            }
            catch (Exception e)
            {
                RaiseException(e.Message);
                LoaderPageHandler.Instance.StopLoader();
            }
        }
        /// <summary>
        /// Fetches one table page of the selected sensor's rows and hands them to
        /// AddSelectedSensorColumnToTableView. It starts a loader that
        /// GetDataSetsforComparableSensorTableView stops in its finally, so the two are called as a
        /// pair.
        /// </summary>
        private async Task GetDataSetsforSelectedSensorTableView(DateTime startDate)
        {
            try
            {
                LoaderPageHandler.Instance.StartLoader();
                TabularDataList = new List<DataSet>();
                string selectedPlantId = await SecureStorage.GetAsync("Plantid");
                long startTime, endTime;
                // When the sensor was created strictly inside the range, the first page runs from
                // the creation time to the next midnight instead of covering the start day. For
                // example, a range from day 1 with creation at 14:30 on day 2 gives 14:30 on day 2
                // to 00:00 on day 3. Otherwise the page covers the start day from 00:00 to 23:59.
                // ToEpochTime gives seconds, and the factor of 1000 gives the milliseconds the
                // merged rows are read in.
                if (SelectedStartDate.Ticks < selectedSensorCreationDateTime.Ticks && selectedSensorCreationDateTime.Ticks < SelectedEndDate.Ticks)
                {
                    var selctedSensorCreationDate = selectedSensorCreationDateTime.Date;
                    var selectedSensorCreationEndDate = selctedSensorCreationDate.AddDays(1);
                    endTime = selectedSensorCreationEndDate.ToEpochTime() * 1000;
                    startTime = selectedSensorCreationDateTime.ToEpochTime() * 1000;
                }
                else
                {
                    var selectedSensorEndDate = startDate.AddMinutes(1439);
                    endTime = selectedSensorEndDate.ToUniversalTime().ToEpochTime() * 1000;
                    startTime = startDate.ToUniversalTime().ToEpochTime() * 1000;
                }
                var selectedSensorTableData = await APIController.Instance.GetTableViewSingleSensorDataAsync(selectedPlantId, selectedSensor?.SensorModelName, selectedSensor?.SensorEquipmentIotId, startTime, endTime);
                // AddSelectedSensorColumnToTableView is async void and not awaited. Its only await
                // is the no-data alert, so when rows exist they are stored before this call
                // returns.
                AddSelectedSensorColumnToTableView(selectedSensorTableData);
            }
            catch (Exception e)
            {
                RaiseException(e.Message);
            }
        }
        /// <summary>
        /// Mirrors GetDataSetsforSelectedSensorTableView for comparableSensor and clips the page
        /// the same way, using comparableSensorCreationDateTime.
        /// </summary>
        private async Task GetDataSetsforComparableSensorTableView(DateTime startDate)
        {
            try
            {
                TabularDataList = new List<DataSet>();
                string selectedPlantId = await SecureStorage.GetAsync("Plantid");
                long endTime, startTime;
                if (SelectedStartDate.Ticks < comparableSensorCreationDateTime.Ticks && comparableSensorCreationDateTime.Ticks < SelectedEndDate.Ticks)
                {
                    var comparableSensorCreationDate = comparableSensorCreationDateTime.Date;
                    var comparableSensorCreationEndDate = comparableSensorCreationDate.AddDays(1);
                    endTime = comparableSensorCreationEndDate.ToEpochTime() * 1000;
                    startTime = comparableSensorCreationDateTime.ToEpochTime() * 1000;
                }
                else
                {
                    var comparableSensorEndDate = startDate.AddMinutes(1439);
                    endTime = comparableSensorEndDate.ToUniversalTime().ToEpochTime() * 1000;
                    startTime = startDate.ToUniversalTime().ToEpochTime() * 1000;
                }
                var comparableSensorTableData = await APIController.Instance.GetTableViewSingleSensorDataAsync(selectedPlantId, comparableSensor.SensorModelName, comparableSensor.SensorEquipmentIotId, startTime, endTime);
                AddComparableSensorColumnToTableView(comparableSensorTableData);
            }
            catch (Exception e)
            {
                RaiseException(e.Message);
            }
            finally
            {
                LoaderPageHandler.Instance.StopLoader();
            }
        }
        /// <summary>
        /// Concatenates the selected rows, then the comparable rows, and sorts by epoch time.
        /// OrderBy keeps that order for equal times, so a shared timestamp shows as two adjacent
        /// rows with the selected one first. Rows are never joined: each carries one value and null
        /// in the other column.
        /// </summary>
        private void MergeBothColumnsToTableView()
        {
            try
            {
                TabularDataList = new List<DataSet>();
                TableDataList = new List<TableData>();
                if(SelectedSensorTabularData != null)
                TableDataList.AddRange(SelectedSensorTabularData);
                if(ComparableSensorTabularData != null)
                TableDataList.AddRange(ComparableSensorTabularData);
                TableDataList = TableDataList.OrderBy(x => x.epochTime).ToList();
                var origin = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                // With no rows at all, reading the first entry throws. The empty catch swallows
                // it, and the finally still publishes the empty TabularDataList while
                // TabularViewSelectedDate keeps its previous value.
                if (TableDataList != null)
                {
                    var intialTimestamp = origin.AddMilliseconds(TableDataList[0].epochTime);
                    TabularViewSelectedDate = intialTimestamp.ToLocalTime().Date;
                }
                foreach (var eachSet in TableDataList)
                {
                    // Timestamps are epoch milliseconds from the UTC origin, converted to device
                    // local time and shown with a 24-hour clock. The alerts and the tracker use a
                    // 12-hour format instead.
                    TabularDataList.Add(
                       new DataSet
                       {
                           Date = origin.AddMilliseconds(eachSet.epochTime).ToLocalTime().ToString("dd-MMM-yyyy HH:mm:ss"),
                           SelectedComponentMainValue = eachSet.SelectedComponentMainValue,
                           ComparableComponentMainValue = eachSet.ComparableComponentMainValue
                       });
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs even after an error, so the table always shows whatever TabularDataList
                // holds at that point.
                LoadFirstTimeInitialTabularViewRecords(TabularDataList);
            }
        }
        /// <summary>
        /// Turns the response rows into TableData entries for the left column and sets
        /// SelectedComponent from Headers[1]. A null response does nothing, so
        /// SelectedSensorTabularData keeps what the previous load left. With Values null, the list
        /// stays new and empty, and an alert names the sensor and TabularViewSelectedDate.
        /// </summary>
        private async void AddSelectedSensorColumnToTableView(TableViewDataModel tabularDataSelectedSensor)
        {
            if(tabularDataSelectedSensor != null)
            {
                List<List<string>> dataPoints = new List<List<string>>();
                SelectedSensorTabularData = new List<TableData>();
                if (tabularDataSelectedSensor?.Headers[1] != null)
                {
                    SelectedComponent = tabularDataSelectedSensor?.Headers[1];
                    // The header "Pressure psi" becomes "Pressure\n ( psi )", and a one-word
                    // header repeats, so "Flow" becomes "Flow\n ( Flow )".
                    // AddPrimaryLineCurveToGraph also writes SelectedComponent, but on a refresh
                    // the table call runs second, so the table header wins.
                    SelectedComponent = SelectedComponent.Split().First() + "\n ( " + SelectedComponent.Split().Last() + " )";
                }
                if (tabularDataSelectedSensor.Values != null)
                {
                    dataPoints = tabularDataSelectedSensor.Values;
                    // Walks from the last row down to row 0.
                    for (int i = dataPoints.Count - 1; i >= 0; i--)
                    {
                        string mainValue = "";
                        if (!string.IsNullOrEmpty(dataPoints[i][0]))
                        {
                            if (!string.IsNullOrEmpty(dataPoints[i][1]))
                            {
                                // Values are cut, not rounded, to five characters: "23.4567" shows
                                // as "23.45" and "1234.56" as "1234.".
                                if (dataPoints[i][1].Length > 5)
                                {
                                    mainValue = dataPoints[i][1].Substring(0, 5);
                                }
                                else
                                {
                                    mainValue = dataPoints[i][1];
                                }
                            }
                            // mainValue is reset for each row, so a row with an empty value shows
                            // empty. Rows whose timestamp does not parse are dropped.
                            if (long.TryParse(dataPoints[i][0], out long timestamp))
                            {
                                SelectedSensorTabularData.Add(
                                    new TableData
                                    {
                                        epochTime = timestamp,
                                        SelectedComponentMainValue = mainValue,
                                        ComparableComponentMainValue = null
                                    });
                            }
                        }
                    }
                }
                else
                {
                    await DisplayAlert(GlobalUtils.Instance.TranslateKeyText("Misc.Alert", LanguageResourceIds.DASHBOARDMODULE), "Sensor " + selectedSensor.SensorName + " " + GlobalUtils.Instance.TranslateKeyText("sensorModule.HistoricalData.NoDataFoundMessage", LanguageResourceIds.SENSORMODULE)+ TabularViewSelectedDate.Date.ToString("dd-MMM-yyyy"), GlobalUtils.Instance.TranslateKeyText("Misc.Ok", LanguageResourceIds.DASHBOARDMODULE));
                }
            }
        }
        /// <summary>
        /// Chooses which response column feeds the right table column and sets ComparableParameter
        /// from the matching header. ComparableComponent needs three comma parts, because its third
        /// part, the picked parameter name, is compared with the first word of Headers[2]. Any
        /// exception, including a float parse error during temperature conversion, is shown and
        /// ends the row loop with the rows added so far.
        /// </summary>
        private async void AddComparableSensorColumnToTableView(TableViewDataModel tabularDataComparableSensor)
        {
            try
            {
                if(tabularDataComparableSensor != null)
                {
                    ComparableSensorTabularData = new List<TableData>();
                    List<List<string>> dataPoints = new List<List<string>>();
                    dataPoints = tabularDataComparableSensor.Values;
                    string comparableValue = "";
                    var selectedComparableSensor = this.ComparableComponent.Split(',');
                    if (tabularDataComparableSensor.Headers != null)
                    {
                        // The label comes from Headers[2] when the picked parameter matches the
                        // first word of that header. Otherwise, or when either is empty, it comes
                        // from Headers[1]. For example, picking "Humidity" against the header
                        // "Humidity %" is a match.
                        if(!string.IsNullOrEmpty(selectedComparableSensor[2]) && !string.IsNullOrEmpty(tabularDataComparableSensor.Headers[2]))
                        {
                            if(tabularDataComparableSensor.Headers[2].Split(' ')[0].Trim().Equals(selectedComparableSensor[2].Trim()))
                            {
                                // Temperature label rules: °F chosen shows °F, and °C chosen shows
                                // °C, whatever the header's unit.
                                if (tabularDataComparableSensor.Headers[2].Contains("Temp"))
                                {
                                    // A stored unit other than °F or °C leaves ComparableParameter
                                    // as it was.
                                    if (lastSelectedTempUnit.Equals("°F"))
                                    {
                                        ComparableParameter = "Temp\n ( °F )";
                                    }
                                    else if (lastSelectedTempUnit.Equals("°C"))
                                    {
                                        ComparableParameter = "Temp\n ( °C )";
                                    }
                                }
                                else
                                {
                                    ComparableParameter = tabularDataComparableSensor?.Headers[2];
                                    ComparableParameter = ComparableParameter.Split().First() + "\n ( " + ComparableParameter.Split().Last() + " )";
                                }
                            }
                            else
                            {
                                ComparableParameter = tabularDataComparableSensor?.Headers[1];
                                ComparableParameter = ComparableParameter.Split().First() + "\n ( " + ComparableParameter.Split().Last() + " )";
                            }
                        }
                        else
                        {
                            ComparableParameter = tabularDataComparableSensor?.Headers[1];
                            ComparableParameter = ComparableParameter.Split().First() + "\n ( " + ComparableParameter.Split().Last() + " )";
                        }
                    }
                    if (tabularDataComparableSensor.Values != null)
                    {
                        // If the chosen parameter is empty, no comparable rows are added. A
                        // sensor without a sub value (Headers[2] empty) lists its main value.
                        if(!string.IsNullOrEmpty(selectedComparableSensor[2]))
                        {
                            // Uses the same first-word match as the label. A match reads column 2,
                            // the sub value, and every other case reads column 1, the main value.
                            if(!string.IsNullOrEmpty(tabularDataComparableSensor.Headers[2]) && tabularDataComparableSensor.Headers[2].Split(' ')[0].Trim().Equals(selectedComparableSensor[2].Trim()))
                            {
                                for (int i = dataPoints.Count - 1; i >= 0; i--)
                                    {
                                        comparableValue = "";
                                        if (!string.IsNullOrEmpty(dataPoints[i][0]) && !string.IsNullOrEmpty(dataPoints[i][2]))
                                        {
                                            if (dataPoints[i][2].Length > 5)
                                            {
                                                comparableValue = dataPoints[i][2].Substring(0, 5);
                                            }
                                            else
                                            {
                                                comparableValue = dataPoints[i][2];
                                            }
                                            if (tabularDataComparableSensor.Headers[2].Contains("Temp"))
                                            {
                                                if (lastSelectedTempUnit.Equals("°F"))
                                                {
                                                    if (!tabularDataComparableSensor.Headers[2].Contains("°F"))
                                                    {
                                                        // A temperature is converted only when the header's
                                                        // unit differs from the chosen unit. The converted
                                                        // float is written back with ToString, so it is not
                                                        // cut to five characters the way unconverted values
                                                        // are.
                                                        comparableValue = ((UnitConversionHandler.Instance.ConvertTemperature(float.Parse(comparableValue, CultureInfo.InvariantCulture.NumberFormat), UnitConversionHandler.TemperatureUnit.Fahrenheit))).ToString();
                                                    }
                                                }
                                                else if (lastSelectedTempUnit.Equals("°C") && tabularDataComparableSensor.Headers[2].Contains("°F"))
                                                {
                                                    comparableValue = ((UnitConversionHandler.Instance.ConvertTemperature(float.Parse(comparableValue, CultureInfo.InvariantCulture.NumberFormat), UnitConversionHandler.TemperatureUnit.Celsius))).ToString();
                                                }
                                            }
                                        }
                                        // This add sits outside the emptiness check. A row with a
                                        // timestamp but an empty value therefore gets "".
                                        if (long.TryParse(dataPoints[i][0], out long timestamp))
                                        {
                                            ComparableSensorTabularData.Add(
                                                new TableData
                                                {
                                                    epochTime = timestamp,
                                                    SelectedComponentMainValue = null,
                                                    ComparableComponentMainValue = comparableValue
                                                });
                                        }
                                    }
                            }
                            else
                            {
                                // Reads column 1 without any temperature conversion. A row that
                                // has a timestamp but an empty value still produces a row whose
                                // value is "".
                                for (int i = dataPoints.Count - 1; i >= 0; i--)
                                {
                                    comparableValue = "";
                                    if (!string.IsNullOrEmpty(dataPoints[i][0])  && !string.IsNullOrEmpty(dataPoints[i][1]))
                                    {
                                        if(dataPoints[i][1].Length > 5)
                                        {
                                            comparableValue = dataPoints[i][1].Substring(0,5);
                                        }
                                        else{
                                            comparableValue = dataPoints[i][1];
                                        }
                                    }
                                    if(long.TryParse(dataPoints[i][0], out long timestamp))
                                    {
                                        ComparableSensorTabularData.Add(
                                            new TableData
                                            {
                                                epochTime = timestamp,
                                                SelectedComponentMainValue = null,
                                                ComparableComponentMainValue = comparableValue
                                            });
                                    }
                                }
                            }
                        }
                        
                    }
                    else
                    {

                        await DisplayAlert(GlobalUtils.Instance.TranslateKeyText("Misc.Alert", LanguageResourceIds.DASHBOARDMODULE), "Sensor " + comparableSensor.SensorModelName + " "+ GlobalUtils.Instance.TranslateKeyText("sensorModule.HistoricalData.NoDataFoundMessage", LanguageResourceIds.SENSORMODULE) + TabularViewSelectedDate.Date.ToString("dd-MMM-yyyy"), GlobalUtils.Instance.TranslateKeyText("Misc.Ok", LanguageResourceIds.DASHBOARDMODULE));
                    }
                }
            }
            catch(Exception e)
            {
                RaiseException(e.Message);
            }
        }
        // PAGINATION METHODS
        void SetInitialPaginationIconStatus()
        {
            // Page 0 state: next enabled, previous disabled and shown grey.
            NextButtonEnableState = true;
            PreviousButtonEnableState = false;
            IconPaginationNext = iconPaginationNextBlue;
            IconPaginationPrevious = iconPaginationPreviousGrey;
            this.currentPageNumber = 0;
        }
        /// <summary>
        /// Publishes a copy of the given rows as the table source and labels the page with
        /// TabularViewSelectedDate, so that date must already be set. It shows the pagination bar
        /// even when there are no rows.
        /// </summary>
        void LoadFirstTimeInitialTabularViewRecords(List<DataSet> allTabularDataPoint)
        {
            AllTabularDataPoints = new ObservableCollection<DataSet>(allTabularDataPoint);
            DataSetsCountInfo = GlobalUtils.Instance.TranslateKeyText("sensorModule.HistoricalData.RecordsForText", LanguageResourceIds.SENSORMODULE) + " "+ TabularViewSelectedDate.Date.ToString("dd-MMM-yyyy"); 
            IsPaginationLayoutVisible = true;
        }
        /// <summary>
        /// Acts only while the shown day lies within the range, checked before the move. The day's
        /// fetch is not awaited, so currentPageNumber and the arrows change at once, and the rows
        /// and label follow when the data arrives.
        /// </summary>
        private void ExecutePreviousButtonClickedCommand()
        {
            if (TabularViewSelectedDate >= SelectedStartDate && TabularViewSelectedDate <= SelectedEndDate)
            {
                TabularViewSelectedDate = TabularViewSelectedDate.AddDays(-1);
                GenerateTableViewRecordsperPage(TabularViewSelectedDate);
                currentPageNumber--;
                ToggleButtons();
            }
        }
        /// <summary>
        /// Loads the day, then writes the page label again with TabularViewSelectedDate, which
        /// MergeBothColumnsToTableView may have moved to the local date of the earliest returned
        /// row.
        /// </summary>
        private async void GenerateTableViewRecordsperPage(DateTime currentSelectedDateTime)
        {
            await LoadOneDayTabularRecords(currentSelectedDateTime);
            DataSetsCountInfo = GlobalUtils.Instance.TranslateKeyText("sensorModule.HistoricalData.RecordsForText", LanguageResourceIds.SENSORMODULE) + " " + TabularViewSelectedDate.Date.ToString("dd-MMM-yyyy");
        }
        /// <summary>
        /// Fetches both sensors for the local day from 00:00 to 23:59, with no creation-time
        /// clipping, fills both row lists and merges them. A null response for one sensor leaves
        /// that sensor's previous rows in place. If anything throws, the table is cleared and the
        /// pagination bar hidden.
        /// </summary>
        private async Task LoadOneDayTabularRecords(DateTime startDate)
        {
            try
            {
                LoaderPageHandler.Instance.StartLoader();
                TabularDataList = new List<DataSet>();
                string selectedPlantId = await SecureStorage.GetAsync("Plantid");
                var selectedSensorEndDate = startDate.AddMinutes(1439);
                long endTime = selectedSensorEndDate.ToUniversalTime().ToEpochTime() * 1000;
                long startTime = startDate.ToUniversalTime().ToEpochTime() * 1000;
                var selectedSensorTableData = await APIController.Instance.GetTableViewSingleSensorDataAsync(selectedPlantId, selectedSensor?.SensorModelName, selectedSensor?.SensorEquipmentIotId, startTime, endTime);
                AddSelectedSensorColumnToTableView(selectedSensorTableData);

                var comparableSensorTableData = await APIController.Instance.GetTableViewSingleSensorDataAsync(selectedPlantId, comparableSensor?.SensorModelName, comparableSensor?.SensorEquipmentIotId, startTime, endTime);
                AddComparableSensorColumnToTableView(comparableSensorTableData);
                
                MergeBothColumnsToTableView();
                LoadFirstTimeInitialTabularViewRecords(TabularDataList);
            }
            catch (Exception e)
            {
                RaiseException(e.Message);
                AllTabularDataPoints = new ObservableCollection<DataSet>();
                IsPaginationLayoutVisible = false;
            }
            finally
            {
                LoaderPageHandler.Instance.StopLoader();
            }
        }
        /// <summary>
        /// Mirrors the Previous command, moving one day forward and adding one to
        /// currentPageNumber.
        /// </summary>
        private void ExecuteNextButtonClickedCommand()
        {
            if (TabularViewSelectedDate >= SelectedStartDate && TabularViewSelectedDate <= SelectedEndDate)
            {
                TabularViewSelectedDate = TabularViewSelectedDate.AddDays(1);
                GenerateTableViewRecordsperPage(TabularViewSelectedDate);
                currentPageNumber++;
                ToggleButtons();
            }
        }
        /// <summary>
        /// Compares the page number with the range's whole days. Start day 1 and end day 3 give 2,
        /// so pages 0, 1 and 2 exist: page 0 disables Previous, page 2 disables Next, and page 1
        /// enables both. A page number above that count matches no branch and keeps the last arrow
        /// state.
        /// </summary>
        void ToggleButtons()
        {
            TimeSpan totalDays = SelectedEndDate - SelectedStartDate;
            var daysDifference = totalDays.Days;
            if (currentPageNumber <= 0)
            {
                PreviousButtonEnableState = false;
                NextButtonEnableState = true;
                IconPaginationPrevious = iconPaginationPreviousGrey;
                IconPaginationNext = iconPaginationNextBlue;
            }
            else if (currentPageNumber == daysDifference)
            {
                PreviousButtonEnableState = true;
                NextButtonEnableState = false;
                IconPaginationPrevious = iconPaginationPreviousBlue;
                IconPaginationNext = iconPaginationNextGrey;
            }
            else if (currentPageNumber > 0 && currentPageNumber < daysDifference)
            {
                PreviousButtonEnableState = true;
                NextButtonEnableState = true;
                IconPaginationPrevious = iconPaginationPreviousBlue;
                IconPaginationNext = iconPaginationNextBlue;
            }
        }

        /// <summary>
        /// Starts from a new empty point list, then requests the whole range, from start midnight
        /// to end 23:59 as UTC epoch milliseconds, at the chosen interval. The response is also
        /// kept in AllGraphData.
        /// </summary>
        private async Task GetDataSetsforSelectedSensorGraphView(DateTime startDate, DateTime endDate, string interval)
        {
            try
            {
                GraphPrimaryLineSeriesDataSource = new List<Item>();
                string selectedPlantId = await SecureStorage.GetAsync("Plantid");
                long endTime = endDate.ToUniversalTime().ToEpochTime() * 1000;
                long startTime = startDate.ToUniversalTime().ToEpochTime() * 1000;
                AllGraphData = await APIController.Instance.GetGraphViewSingleSensorDataAsync(selectedPlantId, interval, selectedSensor?.SensorModelName, selectedSensor?.SensorEquipmentIotId, startTime, endTime);
                AddPrimaryLineCurveToGraph(AllGraphData);
            }
            catch (Exception e)
            {
                RaiseException(e.Message);
            }
        }
        /// <summary>
        /// Sends the same request for comparableSensor. Only the points from the response are kept;
        /// the response itself is not stored.
        /// </summary>
        private async Task GetDataSetsforComparableSensorGraphView(DateTime startDate, DateTime endDate, string interval)
        {
            try
            {
                GraphSecondaryLineSeriesDataSource = new List<SecondaryItem>();
                string selectedPlantId = await SecureStorage.GetAsync("Plantid");
                long endTime = endDate.ToUniversalTime().ToEpochTime() * 1000;
                long startTime = startDate.ToUniversalTime().ToEpochTime() * 1000;
                var comparableGraphSensorData = await APIController.Instance.GetGraphViewSingleSensorDataAsync(selectedPlantId, interval, comparableSensor?.SensorModelName, comparableSensor.SensorEquipmentIotId, startTime, endTime);
                AddSecondaryLineCurveToGraph(comparableGraphSensorData);
            }
            catch (Exception e)
            {
                RaiseException(e.Message);
            }
        }
        /// <summary>
        /// Labels the left axis from Axes[1] in the "Name\n ( unit )" form and plots column 1 of
        /// each point row. A null response leaves the empty list the caller set.
        /// </summary>
        private void AddPrimaryLineCurveToGraph(GraphViewDataModel allPrimaryCurveGraphData)
        {
            if (allPrimaryCurveGraphData != null)
            {
                if (allPrimaryCurveGraphData?.Axes[1] != null)
                {
                    SelectedComponent = allPrimaryCurveGraphData?.Axes[1];
                    SelectedComponent = SelectedComponent.Split().First() + "\n ( " + SelectedComponent.Split().Last() + " )";
                }
                if (allPrimaryCurveGraphData.DataPoints != null)
                {
                    AddGraphDataSourcetoPrimaryCurve(allPrimaryCurveGraphData.DataPoints);
                }
            }
        }
        private void AddSecondaryLineCurveToGraph(GraphViewDataModel allSecondaryCurveGraphData)
        {
            if (allSecondaryCurveGraphData != null)
            {
                // The third comma part of ComparableComponent, the picked parameter name, is read
                // here, so the text must have three parts.
                var comaprableSensorParameters = this.ComparableComponent.Split(',');
                // Axes[2] holds the sub-value label, and here the parameter matches by substring,
                // while the table compares the first word. If the parameter is empty, no secondary
                // points or label are set.
                if(!string.IsNullOrEmpty(comaprableSensorParameters[2]))
                {
                    // On a match the secondary curve plots column 2 (sub value); otherwise, and for
                    // a sensor without a sub value (Axes[2] empty), it plots column 1 (main value).
                    if(!string.IsNullOrEmpty(allSecondaryCurveGraphData.Axes[2]) && allSecondaryCurveGraphData.Axes[2].Contains(comaprableSensorParameters[2].Trim()))
                    {
                        // Same rule as the table: a temperature sub value is titled in the chosen
                        // unit, whatever unit the axis header names.
                        if (allSecondaryCurveGraphData.Axes[2].Contains("Temp"))
                        {
                            if (lastSelectedTempUnit.Equals("°F"))
                            {
                                ComparableParameter = "Temp\n ( °F )";
                            }
                            else if (lastSelectedTempUnit.Equals("°C"))
                            {
                                ComparableParameter = "Temp\n ( °C )";
                            }
                        }
                        else
                        {
                            ComparableParameter = allSecondaryCurveGraphData?.Axes[2];
                            ComparableParameter = ComparableParameter.Split().First() + "\n ( " + ComparableParameter.Split().Last() + " )";
                        }
                        if (allSecondaryCurveGraphData.DataPoints != null)
                        {
                            AddSubValueDataSourcetoSecondaryCurve(allSecondaryCurveGraphData.DataPoints, allSecondaryCurveGraphData.Axes[2]);
                        }
                    }
                    else
                    {
                        if (allSecondaryCurveGraphData?.Axes[1] != null)
                        {
                            ComparableParameter = allSecondaryCurveGraphData?.Axes[1];
                            ComparableParameter = ComparableParameter.Split().First() + "\n ( " + ComparableParameter.Split().Last() + " )";
                        }
                        if (allSecondaryCurveGraphData.DataPoints != null)
                        {
                            AddMainValueDataSourcetoSecondaryCurve(allSecondaryCurveGraphData.DataPoints);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Adds one point per row that has a timestamp and a column-2 value parsing as an
        /// invariant-culture float, and skips the other rows. Y is rounded to two decimals, so
        /// 23.456 becomes 23.46. A timestamp that long.Parse rejects throws, and the empty catch
        /// ends the loop while keeping the points already added.
        /// </summary>
        void AddSubValueDataSourcetoSecondaryCurve(List<List<string>> dataPoints, string subHeader)
        {
            try
            {
                for (int row = 0; row < dataPoints.Count; row++)
                {
                    float tempData;
                    if (!string.IsNullOrEmpty(dataPoints[row][0]) && !string.IsNullOrEmpty(dataPoints[row][2]) && float.TryParse(dataPoints[row][2], NumberStyles.Float, CultureInfo.InvariantCulture, out tempData))
                    {
                        // Converted only when the header unit differs from the chosen unit, as
                        // in the table.
                        if (subHeader.Contains("Temp") && lastSelectedTempUnit.Equals("°F") && !subHeader.Contains("°F"))
                        {
                            tempData = UnitConversionHandler.Instance.ConvertTemperature(tempData, UnitConversionHandler.TemperatureUnit.Fahrenheit);
                        }
                        else if (subHeader.Contains("Temp") && lastSelectedTempUnit.Equals("°C") && subHeader.Contains("°F"))
                        {
                            tempData = UnitConversionHandler.Instance.ConvertTemperature(tempData, UnitConversionHandler.TemperatureUnit.Celsius);
                        }
                        GraphSecondaryLineSeriesDataSource.Add(new SecondaryItem()
                        {
                            XX = DateTimeOffset.FromUnixTimeMilliseconds(long.Parse(dataPoints[row][0])).LocalDateTime,
                            YY = ((float)Math.Round((double)(tempData * 100)) / 100)
                        });
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Works like the sub-value version but reads column 1 as a double, with no temperature
        /// conversion, then rounds to two decimals and narrows to float.
        /// </summary>
        void AddMainValueDataSourcetoSecondaryCurve(List<List<string>> graphDataPoints)
        {
            try
            {
                for (int row = 0; row < graphDataPoints.Count; row++)
                {
                    double tempData;
                    if (!string.IsNullOrEmpty(graphDataPoints[row][0]) && !string.IsNullOrEmpty(graphDataPoints[row][1]) && double.TryParse(graphDataPoints[row][1], NumberStyles.Float, CultureInfo.InvariantCulture, out tempData))
                    {
                        GraphSecondaryLineSeriesDataSource.Add(new SecondaryItem()
                        {
                            XX = DateTimeOffset.FromUnixTimeMilliseconds(long.Parse(graphDataPoints[row][0])).LocalDateTime,
                            YY = ((float)Math.Round((tempData * 100)) / 100)
                        });
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Primary-curve counterpart of AddMainValueDataSourcetoSecondaryCurve. It fills
        /// GraphPrimaryLineSeriesDataSource with Item points in the response's row order.
        /// </summary>
        void AddGraphDataSourcetoPrimaryCurve(List<List<string>> graphDataPoints)
        {
            try
            {
                for (int row = 0; row < graphDataPoints.Count; row++)
                {
                    double tempData;
                    if (!string.IsNullOrEmpty(graphDataPoints[row][0]) && !string.IsNullOrEmpty(graphDataPoints[row][1]) && double.TryParse(graphDataPoints[row][1], NumberStyles.Float, CultureInfo.InvariantCulture, out tempData))
                    {
                        GraphPrimaryLineSeriesDataSource.Add(new Item()
                        {
                            X = DateTimeOffset.FromUnixTimeMilliseconds(long.Parse(graphDataPoints[row][0])).LocalDateTime,
                            Y = ((float)Math.Round((tempData * 100)) / 100)
                        });
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Reads SelectedComponent, ComparableParameter and both point lists at call time, so they
        /// must hold their final values before this runs. Each call returns a new model, and the
        /// tracker handler is attached to that new model.
        /// </summary>
        private PlotModel CreateMultipleLineChart()
        {
            var multipleAxesPlotModel = new PlotModel();
            AddXAxisToGraph(multipleAxesPlotModel);
            AddPrimaryYaxisToGraph(multipleAxesPlotModel);
            AddSecondaryYaxisToGraph(multipleAxesPlotModel);//Create and add a secondary Y-axes
            AddPrimaryLineSeriesToGraph(multipleAxesPlotModel);
            AddSecondaryLineSeriesToGraph(multipleAxesPlotModel); //Create and link up the second series to the secondary axis
            AddTrackerToGraph(multipleAxesPlotModel);
            return multipleAxesPlotModel;
        }
        /// <summary>
        /// Shows dates on the bottom axis with zero padding, so the lines reach both edges. Zoom
        /// and pan are enabled.
        /// </summary>
        void AddXAxisToGraph(PlotModel paramDetailPlotModel)
        {
            paramDetailPlotModel.Axes.Add(new DateTimeAxis
            {
                Position = AxisPosition.Bottom,
                Title = "",
                Angle = 0,
                MinorGridlineStyle = LineStyle.Dot,
                MajorGridlineStyle = LineStyle.Solid,
                IsZoomEnabled = true,
                IsPanEnabled = true,
                MaximumPadding = 0,
                MinimumPadding = 0,
                TickStyle = TickStyle.Crossing,
            });
        }
        void AddPrimaryYaxisToGraph(PlotModel paramDetailPlotModel)
        {
            // This axis has no Key. The primary series names no YAxisKey either, so it falls back
            // to OxyPlot's default vertical axis, the first one added, which is this one.
            paramDetailPlotModel.Axes.Add(new LinearAxis
            {
                Title = SelectedComponent,
                IsPanEnabled = true,
                IsZoomEnabled = true,
                Angle = 0,
                Position = AxisPosition.Left,
                MajorGridlineStyle = LineStyle.Solid,
                MinorGridlineStyle = LineStyle.Dot,
                TickStyle = TickStyle.Outside,
            });
        }
        void AddSecondaryYaxisToGraph(PlotModel paramDetailPlotModel)
        {
            // The right axis's Title and Key both take the ComparableParameter text, and the
            // secondary series passes the same text as its YAxisKey.
            paramDetailPlotModel.Axes.Add(new LinearAxis
            {
                Title = ComparableParameter,
                Key = ComparableParameter,
                IsPanEnabled = true,
                IsZoomEnabled = true,
                Angle = 0,
                Position = AxisPosition.Right,
                TickStyle = TickStyle.Outside,
            });
        }
        void AddPrimaryLineSeriesToGraph(PlotModel paramDetailPlotModel)
        {
            // DataFieldX and DataFieldY name Item's X and Y properties, which OxyPlot reads by
            // name. Renaming those properties means changing these strings too.
            var lineSeriesPrimary = new LineSeries()
            {
                Title = SelectedComponent,
                DataFieldX = "X",
                DataFieldY = "Y",
                StrokeThickness = 2
            };
            lineSeriesPrimary.ItemsSource = GraphPrimaryLineSeriesDataSource;
            paramDetailPlotModel.Series.Add(lineSeriesPrimary);
        }
        void AddSecondaryLineSeriesToGraph(PlotModel paramDetailPlotModel)
        {
            // Reads SecondaryItem's XX and YY by name, just as the primary series reads Item's X
            // and Y.
            var lineSeriesSecondary = new LineSeries()
            {
                Title = ComparableParameter,
                DataFieldX = "XX",
                DataFieldY = "YY",
                StrokeThickness = 2,
                YAxisKey = ComparableParameter,
            };
            lineSeriesSecondary.ItemsSource = GraphSecondaryLineSeriesDataSource;
            paramDetailPlotModel.Series.Add(lineSeriesSecondary);
        }
        void AddTrackerToGraph(PlotModel paramDetailPlotModel)
        {
            // InvalidatePlot(true) makes OxyPlot reread the ItemsSource lists, so points added
            // before this call appear.
            paramDetailPlotModel.TrackerChanged += multipleAxesPlotModel_TrackerChanged;
            paramDetailPlotModel.InvalidatePlot(true);
        }
        /// <summary>
        /// Rewrites the tracker text as a snackbar message. It expects at least five parts after
        /// splitting on new lines: part 2 is the date, part 3 a prefix and part 4 "name: value".
        /// Colons in the date become spaces, so a 24-hour time reads as "dd/MM/yyyy HH mm ss",
        /// while text with AM or PM goes through DateTime.Parse. Text that does not fit throws and
        /// is ignored.
        /// </summary>
        private void multipleAxesPlotModel_TrackerChanged(object sender, OxyPlot.TrackerEventArgs e)
        {
            try
            {
                if (e?.HitResult.Text != null)
                {
                    var eachTrackTextData = e?.HitResult.Text.Split('\n');
                    var dateString = eachTrackTextData[2].Replace(':', ' ').Trim();
                    string formattedDateString = string.Empty;
                    if (dateString.Contains("AM") || dateString.Contains("PM"))
                    {
                        formattedDateString = DateTime.Parse(dateString).ToString("dd-MMM-yyyy hh:mm tt");
                    }
                    else
                    {
                        formattedDateString = DateTime.ParseExact(dateString, "dd/MM/yyyy HH mm ss", null).ToString("dd-MMM-yyyy hh:mm tt");
                    }
                    // The text after the colon keeps its leading space, and the cut to five
                    // characters includes that space: "Temp: 21.456" yields " 21.4".
                    string value = eachTrackTextData[4].Split(':')[1];
                    if (value.Length > 5)
                    {
                        value = value.Substring(0, 5);
                    }
                    string displayTrackingParameterMessage = "Date : " + formattedDateString + "\n" + eachTrackTextData[3] + eachTrackTextData[4].Split(':')[0] + " : " + value;
                    GlobalUtils.Instance.ShowSnackBarMessage(displayTrackingParameterMessage, 4);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Falls back to the stored serial number when the stored sensor name is null or empty.
        /// </summary>
        void BindNavigationBarItems()
        {
            PageTitle = GlobalUtils.Instance.TranslateKeyText("sensorModule.pageTitle.SelectSensor", LanguageResourceIds.SENSORMODULE); 
            FacilityName = StorageContainer.Instance.selectedPlantName;
            var name = StorageContainer.Instance.selectedSensorName;
            if (!string.IsNullOrEmpty(name))
            {
                SensorName = name;
            }
            else
            {
                SensorName = StorageContainer.Instance.selectedSensorSerialNumber;
            }
        }
        /// <summary>
        /// Rebinds the title bar on every navigation to the page, after the base handling has run.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            BindNavigationBarItems();
        }
        public class Item
        {
            public DateTime X { get; set; }
            public float Y { get; set; }
        }
        public class SecondaryItem
        {
            public DateTime XX { get; set; }
            public float YY { get; set; }
        }
        /// <summary>
        /// One displayed table row. Date is the local display time, and one of the two values is
        /// null, depending on which sensor the row came from.
        /// </summary>
        public class DataSet
        {
            public string Date { get; set; }
            public string SelectedComponentMainValue { get; set; }
            public string ComparableComponentMainValue { get; set; }
        }
        /// <summary>
        /// Intermediate row that keeps the time as numeric epoch milliseconds, so rows can be
        /// sorted before the date is formatted.
        /// </summary>
        internal class TableData
        {
            internal Int64 epochTime { get; set; }
            internal string SelectedComponentMainValue { get; set; }
            internal string ComparableComponentMainValue { get; set; }
        }
    }
}
