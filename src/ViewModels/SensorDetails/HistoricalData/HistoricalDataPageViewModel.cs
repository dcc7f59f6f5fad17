/*
 * Shows one sensor's recorded values over a chosen day range, both as an OxyPlot chart and as a
 * table that pages one day at a time. The constructor sets a range of yesterday to today and
 * starts UpdateGraphAndTableValues. That method checks the sensor's creation time against the
 * range, then fetches the whole range for the chart and a single day for the table. Chart points
 * collect in AllGraphDataSource, which every series built here uses as its ItemsSource. Table rows
 * collect in AllTabularDataPoint and are then copied into AllDataPoints for display. Next and
 * Previous move TabularViewSelectedDate by one day and reload it, and ToggleButtons then sets the
 * arrows from currentPageNumber and the rows shown.
 */
using BralaRa.Common.Core;
using BralaRa.Common.SharedResources;
using BralaRa.Common.Utilities;
using IdentityModel;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using BralaRa.Model;
using BralaRa.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Diagnostics.CodeAnalysis;

namespace BralaRa.ViewModels.SensorDetails.HistoricalData
{
    /// <summary>
    /// Calls RaisePropertyChanged, RaiseException, DisplayAlert and NavigationService without
    /// declaring them, so they come from VMBase or its base types.
    /// </summary>
    public class HistoricalDataPageViewModel : VMBase
    {
        #region -- Private Fields --

        private string _sensorName;
        private string _facilityName;
        private string _pageTitle;
        /// <summary>
        /// Day offset of the table page from the first page loaded. A refresh resets it to 0, Next
        /// raises it and Previous lowers it, and ToggleButtons compares it with the whole days left
        /// in the range.
        /// </summary>
        private int currentPageNumber;
        private PlotModel _lineCurve;


        /// <summary>
        /// The chart is visible first. The swap command always sets this field and
        /// _isTableViewVisible to opposite values.
        /// </summary>
        private bool _isGraphViewVisible = true;
        private bool _isTableViewVisible;
        private bool _isPaginationLayoutVisible;
        private string _mainValueColumnTitle;
        private string _subValueColumnTitle;
        private Color _addParameterTextColor;
        private ImageSource _imgSrcHistoricalData;
        private ImageSource _iconPaginationNext;
        private ImageSource _iconPaginationPrevious;
        /// <summary>
        /// Rows the table currently shows. Each load replaces the collection with a new one instead
        /// of editing it in place.
        /// </summary>
        private ObservableCollection<DataSet> _allDataPoints;
        private GraphViewDataModel _allGraphData;
        private TableViewDataModel _allTabularData;
        /// <summary>
        /// Rows built by the latest table fetch. The list is reset before each fetch and then
        /// copied into _allDataPoints.
        /// </summary>
        private List<DataSet> _allTabularDataPoint;
        /// <summary>
        /// Chart points for the whole range. Each series holds a reference to the list it was built
        /// with, so after this list is replaced the chart must be rebuilt to show the new points.
        /// </summary>
        private List<Item> _allGraphDataSource;
        private DateTime _selectedDate;
        private DateTime _endMinimumDate;
        private DateTime _endMaximumDate;
        private DateTime _startMaximumDate;
        /// <summary>
        /// Both dates are held as dd-MMM-yyyy text in the invariant culture, and every reader
        /// parses them back with that exact pattern.
        /// </summary>
        private string _startDate;
        private string _endDate;
        private string _dataSetsCountInfo;
        private bool _nextButtonEnableState;
        private bool _previousButtonEnableState;
        private string _parameterName;
        private ImageSource _scatteredCurveImageSource;
        private ImageSource _continousCurveImageSource;
        private SensorCreationDate _sensorCreationDateResponse;


        /// <summary>
        /// Backing fields for the lazily created commands below.
        /// </summary>
        private ICommand _nextButtonCommand;
        private ICommand _previousButtonCommand;
        private ICommand _compareLabelTappedCommand;
        private ICommand _iconGraphTableSwapViewCommand;
        private ICommand _iconRefreshTapped;
        private ICommand _continousCurveCommand;
        private ICommand _scatteredCurveCommand;
        #endregion

        #region -- Public Properties --
        public string SensorName
        {
            get
            {
                return _sensorName;
            }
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
            get
            {
                return _facilityName;
            }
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
            get
            {
                return _pageTitle;
            }
            set
            {
                if (_pageTitle != value)
                {
                    _pageTitle = value;
                    RaisePropertyChanged(nameof(PageTitle));
                }
            }
        }

       

        /// <summary>
        /// Radio icon file names for the curve-type choice. Assigning these strings to the
        /// ImageSource properties uses the implicit string-to-ImageSource conversion in
        /// Xamarin.Forms, which treats each string as a file name.
        /// </summary>
        public static string iconRadioButtonSelectedBlue
        {
            get { return "icon_selected_circle_blue.png"; }

        }

        public static string iconRadioButtonUnSelectedGrey
        {
            get { return "icon_empty_circle_grey.png"; }

        }
        public PlotModel LineCurve
        {
            get
            {
                return _lineCurve;
            }
            set
            {
                if (_lineCurve != value)
                {
                    _lineCurve = value;
                    RaisePropertyChanged(nameof(LineCurve));
                }
            }
        }

        //changing the icon of graph/table view
        public static string iconTableView
        {
            get
            { return "icon_listview_blue.png"; }
        }
        /// <summary>
        /// The swap command shows the icon of the view the user can switch to: the table icon while
        /// the chart is visible and the graph icon while the table is visible.
        /// </summary>
        public static string iconGraphView
        {
            get
            { return "icon_graph_dark_blue.png"; }
        }

        /// <summary>
        /// Arrow icon names. In every branch of ToggleButtons an enabled button gets the blue icon
        /// and a disabled button gets the grey one.
        /// </summary>
        public static string iconPaginationNextBlue
        {
            get { return "icon_arrow_next_blue.png"; }
        }
        public static string iconPaginationNextGrey
        {
            get { return "icon_arrow_next_grey.png"; }
        }
        public static string iconPaginationPreviousBlue
        {
            get { return "icon_arrow_previous_blue.png"; }
        }
        public static string iconPaginationPreviousGrey
        {
            get { return "icon_arrow_previous_grey.png"; }
        }

        //method for toggling between table and graphview
        public bool IsTableViewVisible
        {
            get
            {
                return _isTableViewVisible;
            }
            set
            {
                if (_isTableViewVisible != value)
                {
                    _isTableViewVisible = value;
                    RaisePropertyChanged(nameof(IsTableViewVisible));
                }
            }
        }

        //pagination layout for tabular view
        public bool IsPaginationLayoutVisible
        {
            get
            {
                return _isPaginationLayoutVisible;
            }
            set
            {
                if (_isPaginationLayoutVisible != value)
                {
                    _isPaginationLayoutVisible = value;
                    RaisePropertyChanged(nameof(IsPaginationLayoutVisible));
                }
            }
        }

        /// <summary>
        /// Receives the formatted header of the main value column from the table loaders.
        /// </summary>
        public string MainValueColumnTitle
        {
            get
            {
                return _mainValueColumnTitle;
            }
            set
            {
                if (_mainValueColumnTitle != value)
                {
                    // Removes every occurrence of the substring none. For example, a header of
                    // none formats to "  Main Value \n ( none )" and is stored as "  Main Value \n
                    // (  )". The value must not be null, because Contains is called on it before
                    // anything is stored.
                    if (value.Contains("none"))
                    {
                        value = value.Replace("none", string.Empty);
                    }

                    _mainValueColumnTitle = value;
                    RaisePropertyChanged(nameof(MainValueColumnTitle));
                }
            }
        }

        public string SubValueColumnTitle
        {
            get
            {
                return _subValueColumnTitle;
            }
            set
            {
                if (_subValueColumnTitle != value)
                {
                    // Uses the same none removal as MainValueColumnTitle. The fixed temperature
                    // titles set by the table loaders contain no none and pass through unchanged.
                    if (value.Contains("none"))
                    {
                        value = value.Replace("none", string.Empty);
                    }
                    _subValueColumnTitle = value;
                    RaisePropertyChanged(nameof(SubValueColumnTitle));
                }
            }
        }

        //method for toggling between table and graphview
        public bool IsGraphViewVisible
        {
            get
            {
                return _isGraphViewVisible;
            }
            set
            {
                if (_isGraphViewVisible != value)
                {
                    _isGraphViewVisible = value;
                    RaisePropertyChanged(nameof(IsGraphViewVisible));
                }
            }
        }


        /// <summary>
        /// The value is read by resource key: AccentDarkColor while the chart is shown and
        /// DisableGreyColor while the table is shown.
        /// </summary>
        public Color AddParameterTextColor
        {
            get
            {
                return _addParameterTextColor;
            }
            set
            {
                if (_addParameterTextColor != value)
                {
                    _addParameterTextColor = value;
                    RaisePropertyChanged(nameof(AddParameterTextColor));
                }
            }
        }

        public ImageSource ImgSrcHistoricalData
        {
            get
            {
                return _imgSrcHistoricalData;
            }
            set
            {
                if (_imgSrcHistoricalData != value)
                {
                    _imgSrcHistoricalData = value;
                    RaisePropertyChanged(nameof(ImgSrcHistoricalData));
                }
            }
        }

        public ImageSource IconPaginationNext
        {
            get
            {
                return _iconPaginationNext;
            }
            set
            {
                if (_iconPaginationNext != value)
                {
                    _iconPaginationNext = value;
                    RaisePropertyChanged(nameof(IconPaginationNext));
                }
            }
        }

        public ImageSource IconPaginationPrevious
        {
            get
            {
                return _iconPaginationPrevious;
            }
            set
            {
                if (_iconPaginationPrevious != value)
                {
                    _iconPaginationPrevious = value;
                    RaisePropertyChanged(nameof(IconPaginationPrevious));
                }
            }
        }

       

        /// <summary>
        /// Unlike the other setters, this one raises PropertyChanged on every assignment, even when
        /// the same instance is assigned again.
        /// </summary>
        public ObservableCollection<DataSet> AllDataPoints
        {
            get
            {
                return _allDataPoints;
            }
            set
            {
                _allDataPoints = value;
                RaisePropertyChanged(nameof(AllDataPoints));
            }
        }

        //to hold graph data
        public GraphViewDataModel AllGraphData
        {
            // Holds the last graph response. Axes[1] supplies the parameter label, and each
            // DataPoints row is a millisecond timestamp and a value, both as text.
            get { return _allGraphData; }
            set
            {
                if (_allGraphData != value)
                {
                    _allGraphData = value;
                    RaisePropertyChanged(nameof(AllGraphData));
                }
            }
        }

        /// <summary>
        /// Holds the last table response. Headers[1] and Headers[2] name the value columns, and
        /// each Values row holds a millisecond timestamp, a main value and a sub value, all as
        /// text.
        /// </summary>
        public TableViewDataModel AllTabularData
        {
            get { return _allTabularData; }
            set
            {
                if (_allTabularData != value)
                {
                    _allTabularData = value;
                    RaisePropertyChanged(nameof(AllTabularData));
                }
            }
        }

        public List<DataSet> AllTabularDataPoint
        {
            get { return _allTabularDataPoint; }
            set
            {
                if (_allTabularDataPoint != value)
                {
                    _allTabularDataPoint = value;
                    RaisePropertyChanged(nameof(AllTabularDataPoint));
                }
            }
        }

        public List<Item> AllGraphDataSource
        {
            get { return _allGraphDataSource; }
            set
            {
                if (_allGraphDataSource != value)
                {
                    _allGraphDataSource = value;
                    RaisePropertyChanged(nameof(AllGraphDataSource));
                }
            }
        }
        
        /// <summary>
        /// Holds midnight of the chosen start day once UpdateEndDateValues has run. Both end date
        /// limits are derived from it.
        /// </summary>
        public DateTime SelectedDate
        {
            get { return _selectedDate; }
            set
            {
                if (_selectedDate != value)
                {
                    _selectedDate = value;
                    RaisePropertyChanged(nameof(SelectedDate));
                }
            }
        }

        /// <summary>
        /// The earliest allowed end date, which is the day after the start.
        /// </summary>
        public DateTime EndMinimumDate
        {
            get { return _endMinimumDate; }
            set
            {
                if (_endMinimumDate != value)
                {
                    _endMinimumDate = value;
                    RaisePropertyChanged(nameof(EndMinimumDate));
                }
            }
        }

        /// <summary>
        /// The latest allowed end date: two calendar months after the start, but never later than
        /// today.
        /// </summary>
        public DateTime EndMaximumDate
        {
            get { return _endMaximumDate; }
            set
            {
                if (_endMaximumDate != value)
                {
                    _endMaximumDate = value;
                    RaisePropertyChanged(nameof(EndMaximumDate));
                }
            }
        }

        /// <summary>
        /// Set once, to yesterday, when the initial dates are filled in. Nothing in this class
        /// changes it afterwards.
        /// </summary>
        public DateTime StartMaximumDate
        {
            get { return _startMaximumDate; }
            set
            {
                if (_startMaximumDate != value)
                {
                    _startMaximumDate = value;
                    RaisePropertyChanged(nameof(StartMaximumDate));
                }
            }
        }

        /// <summary>
        /// A new start text recomputes the end date limits through UpdateEndDateValues. A null
        /// start is stored but leaves the limits as they were. Neither case reloads data, because
        /// only the constructor path and the refresh command call UpdateGraphAndTableValues.
        /// </summary>
        public string StartDate
        {
            get { return _startDate; }
            set
            {
                if (_startDate != value)
                {
                    _startDate = value;
                    RaisePropertyChanged(nameof(StartDate));
                    if (value != null)
                    {
                        UpdateEndDateValues(value);
                    }

                }
            }
        }

        /// <summary>
        /// A null value is ignored, and the previous end date text stays in place.
        /// </summary>
        public string EndDate
        {
            get { return _endDate; }
            set
            {
                if (_endDate != value && value != null)
                {
                    _endDate = value;
                    RaisePropertyChanged(nameof(EndDate));
                }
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
                    RaisePropertyChanged(nameof(DataSetsCountInfo));
                }
            }
        }

        /// <summary>
        /// Written only by ToggleButtons, as is PreviousButtonEnableState.
        /// </summary>
        public bool NextButtonEnableState
        {
            get
            {
                return _nextButtonEnableState;
            }
            set
            {
                if (_nextButtonEnableState != value)
                {
                    _nextButtonEnableState = value;
                    RaisePropertyChanged(nameof(NextButtonEnableState));
                }
            }
        }

        public bool PreviousButtonEnableState
        {
            get
            {
                return _previousButtonEnableState;
            }
            set
            {
                if (_previousButtonEnableState != value)
                {
                    _previousButtonEnableState = value;
                    RaisePropertyChanged(nameof(PreviousButtonEnableState));
                }
            }
        }
       
        /// <summary>
        /// Axes[1] from the graph response is set here twice, first as it arrives and then reshaped
        /// into two lines, and any none substring is removed both times. When a chart is built,
        /// this value becomes the title of the y axis and of the series, so a chart built before it
        /// is set carries the earlier name.
        /// </summary>
        public string ParameterName
        {
            get
            {
                return _parameterName;

            }
            set
            {
                if (_parameterName != value)
                {
                    // The value must not be null, because Contains is called on it.
                    if (value.Contains("none"))
                    {
                        value = value.Replace("none", string.Empty);
                    }
                    _parameterName = value;
                    RaisePropertyChanged(nameof(ParameterName));
                }
            }
        }

        public DateTime DateTimeStartDate { get; set; }
        public DateTime DateTimeEndDate { get; set; }

        /// <summary>
        /// The day the table page shows. A load sets it to the range start, or to the creation day
        /// when the sensor was created inside the range. Next and Previous move it one day at a
        /// time. It names the day in DataSetsCountInfo and in the no-data alert.
        /// </summary>
        public DateTime TabularViewSelectedDate { get; set; }

        /// <summary>
        /// These refer to the series of the most recently built chart of each kind. Both take their
        /// points from AllGraphDataSource.
        /// </summary>
        public LineSeries ContinuousCurve { get; set; }
        public LineSeries ScatteredCurve { get; set; }

        public ImageSource ScatteredCurveImageSource
        {
            get { return _scatteredCurveImageSource; }
            set
            {
                if (_scatteredCurveImageSource != value)
                {
                    _scatteredCurveImageSource = value;
                    RaisePropertyChanged(nameof(ScatteredCurveImageSource));
                }
            }
        }

        public ImageSource ContinousCurveImageSource
        {
            get { return _continousCurveImageSource; }
            set
            {
                if (_continousCurveImageSource != value)
                {
                    _continousCurveImageSource = value;
                    RaisePropertyChanged(nameof(ContinousCurveImageSource));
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
                    RaisePropertyChanged(nameof(SensorCreationDateResponse));
                }
            }
        }

        /// <summary>
        /// Midnight of the start day and 23:59 of the end day, parsed from StartDate and EndDate by
        /// UpdateGraphAndTableValues. VerifySensorCreationTime, the first-page table load and
        /// ToggleButtons read them afterwards.
        /// </summary>
        public DateTime SelectedStartDate { get; set; }
        public DateTime SelectedEndDate { get; set; }

        /// <summary>
        /// The CreateDate from the last creation-date response. The table's first page and the
        /// invalid-sensor alert both use it.
        /// </summary>
        public DateTime SensorCreationDateTime { get; set; }
       
        /// <summary>
        /// True when the sensor was created before the end of the selected range. Only
        /// VerifySensorCreationTime writes it.
        /// </summary>
        public bool IsValidSensor { get; private set; }
        #endregion

        #region -- Public command properties --

        /// <summary>
        /// Each command is created on first read and cached in its backing field, so every binding
        /// gets the same instance. None of these commands supplies a can-execute check.
        /// </summary>
        public ICommand NextButtonCommand => _nextButtonCommand ?? (_nextButtonCommand = new Command(() =>
        {
            ExecuteNextButtonClickedCommand();
        }));

        public ICommand PreviousButtonCommand => _previousButtonCommand ?? (_previousButtonCommand = new Command(() =>
        {
            ExecutePreviousButtonClickedCommand();
        }));

        public ICommand CompareLabelTappedCommand => _compareLabelTappedCommand ?? (_compareLabelTappedCommand = new Command(() =>
        {
            ExecuteCompareLabelTappedCommand();
        }));

        public ICommand IconGraphTableSwapViewCommand => _iconGraphTableSwapViewCommand ?? (_iconGraphTableSwapViewCommand = new Command(() =>
        {
            ExecuteIconGraphTableSwapViewCommand();
        }));
       
        /// <summary>
        /// Reloads both views for the current StartDate and EndDate, then resets the table page
        /// counter.
        /// </summary>
        public ICommand IconRefreshTapped => _iconRefreshTapped ?? (_iconRefreshTapped = new Command(() =>
        {
            ExecuteIconRefreshTappedCommand();
        }));

        public ICommand ContinousCurveCommand => _continousCurveCommand ?? (_continousCurveCommand = new Command(() =>
        {
            ExecuteContinousCurveCommand();
        }));

        public ICommand ScatteredCurveCommand => _scatteredCurveCommand ?? (_scatteredCurveCommand = new Command(() =>
        {
            ExecuteScatteredCurveCommand();
        }));
        #endregion

        #region -- Global Variable declaration --
       /// <summary>
       /// Replaced in the constructor by the sensor that StorageContainer holds at that moment. The
       /// creation check and both table loaders read this field, while the graph loader reads
       /// StorageContainer again on each call.
       /// </summary>
       public LiveDashboardUIBindingModel selectedSensor = new LiveDashboardUIBindingModel();
        #endregion

        #region -- Constructors --
        /// <summary>
        /// Loading starts as soon as the view model is created. SetInitialStartandEndDates starts
        /// UpdateGraphAndTableValues without awaiting it, so the statements after it run once that
        /// load yields at its first pending await, usually before any data has arrived.
        /// </summary>
        public HistoricalDataPageViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            // Both lists exist before the first load, so the first chart build has a list to bind
            // to.
            AllTabularDataPoint = new List<DataSet>();
            AllGraphDataSource = new List<Item>();
            //Assigning the sensor details
            selectedSensor = StorageContainer.Instance.newliveValue;
            //setting the initial start and end dates
            SetInitialStartandEndDates();
            // Shows a translated hint about the landscape view each time the view model is
            // created.
            GlobalUtils.Instance.ShowOnlineMessage(GlobalUtils.Instance.TranslateKeyText("sensorModule.HistoricalData.LandscapeViewMessage", GlobalVariables.LanguageResourceIds.SENSORMODULE), 5);

            ImgSrcHistoricalData = iconTableView; //setting the table view toggle icons
            AddParameterTextColor = Color.FromHex(Application.Current.Resources["AccentDarkColor"].ToString()); //setting the add parameter text color
            // Sets the page counter to 0 and sets the arrows. At this point the table has usually
            // not been filled, so ToggleButtons works from an empty table until the table load
            // calls it again.
            SetInitialPaginationIconStatus();
        }

        #endregion

        #region -- Private methods --
        /// <summary>
        /// Method to set start date and end date with current date. 
        /// </summary>
        private void SetInitialStartandEndDates()
        {
            try
            {
                SelectedDate = DateTime.Now;
                DateTimeEndDate = DateTime.Now;
                DateTimeStartDate = DateTime.Today.AddDays(-1);
                // EndDate is set before StartDate, and the StartDate setter then fills in the end
                // date limits. With today as T: EndDate is T, StartDate is T minus one day,
                // EndMinimumDate becomes T, and EndMaximumDate, which would be two months later,
                // is capped to T.
                EndDate = DateTime.Today.ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture);
                StartDate = (DateTime.Today.AddDays(-1)).ToString("dd-MMM-yyyy", CultureInfo.InvariantCulture);
                StartMaximumDate = DateTime.Today.AddDays(-1);
                // Both text dates are set at this point. The load needs them: when either is null,
                // it only shows and hides the loader.
                UpdateGraphAndTableValues();
            }
            catch (Exception ex)
            {
                // Capturing Exceptions.
                RaiseException(ex.Message);
            }

        }

        /// <summary>
        /// Method to update the end date based on start date change.
        /// </summary>
        /// <param name="startDate">Start date</param>
        private void UpdateEndDateValues(string startDate)
        {
            try
            {
                // Both limits start at today, so if the start text fails to parse, the catch
                // leaves them at today.
                EndMaximumDate = DateTime.Today.Date;
                EndMinimumDate = DateTime.Today.Date;
                // The text is rewritten as MM dd yyyy and read back with the invariant culture,
                // which gives midnight of the start day.
                var formattedStartDate = DateTime.ParseExact(startDate, "dd-MMM-yyyy", CultureInfo.InvariantCulture).ToString("MM dd yyyy");
                SelectedDate = Convert.ToDateTime(formattedStartDate, CultureInfo.InvariantCulture);
                EndMinimumDate = SelectedDate.AddDays(1);
                // AddMonths keeps the day of the month where it can. A start on day 10 therefore
                // allows an end up to day 10 two months later, unless that day is after today.
                EndMaximumDate = SelectedDate.AddMonths(2);
                if (EndMaximumDate > DateTime.Today)
                {
                    EndMaximumDate = DateTime.Today;
                }
            }
            catch (Exception ex)
            {
                // Capturing Exceptions.
                RaiseException(ex.Message);
            }
            
        }
       
        /// <summary>
        /// Method to call the historical/graph data API.
        /// </summary>
        private async void UpdateGraphAndTableValues()
        {
            try
            {
               
                // The finally block stops the loader after success, after a failure, and when
                // either date is null.
                LoaderPageHandler.Instance.StartLoader(GlobalUtils.Instance.TranslateKeyText("sensorModule.HistoricalData.Refreshing", GlobalVariables.LanguageResourceIds.SENSORMODULE));
                if (StartDate != null && EndDate != null)
                {
                    // Step 1 : Getting start and end date, which is the date-time range selected by the user
                    string selectedStartDate = DateTime.ParseExact(StartDate, "dd-MMM-yyyy", CultureInfo.InvariantCulture).ToString("MM dd yyyy");
                    SelectedStartDate = Convert.ToDateTime(selectedStartDate, CultureInfo.InvariantCulture);
                    TabularViewSelectedDate = SelectedStartDate;
                    // Step 2 : Getting/Parsing end date to DateTime object
                    string selectedEndDate = DateTime.ParseExact(EndDate, "dd-MMM-yyyy", CultureInfo.InvariantCulture).ToString("MM dd yyyy");
                    SelectedEndDate = Convert.ToDateTime(selectedEndDate, CultureInfo.InvariantCulture);
                    // Adding 1439 minutes moves the end to 23:59, so the range covers the whole
                    // end day.
                    SelectedEndDate = SelectedEndDate.AddMinutes(1439);

                    // An end n days after the start gives a duration whose Days is n, because the
                    // extra 23:59 never completes a day. For example, a start of yesterday and an
                    // end of today gives 1 day 23:59, so Days is 1.
                    TimeSpan duration = SelectedEndDate - SelectedStartDate;
                    // Step 3 : Calculate the interval from the difference between days
                    string interval = "";
                    // Days 0 to 1 gives DAY, 2 to 7 gives WEEK, 8 to 14 gives FORTNIGHT, 15 to 63
                    // gives MONTH, and anything larger gives UNKNOWN. A negative span also falls
                    // into DAY.
                    if (duration.Days <= 1) // Span within one day
                    {
                        interval = "DAY";
                    }
                    else if (duration.Days > 1 && duration.Days < 8) // Span is a week
                    {
                        interval = "WEEK";
                    }
                    else if (duration.Days > 7 && duration.Days < 15) // span is a fortnight
                    {
                        interval = "FORTNIGHT";
                    }
                    else if (duration.Days > 14 && duration.Days < 64) // span is month
                    {
                        interval = "MONTH";
                    }
                    else
                    {
                        interval = "UNKNOWN";
                    }
                    // Must run after SelectedEndDate is set, because it compares the creation time
                    // with it, and before the table load, which reads SensorCreationDateTime.
                    // Exceptions from the check are not caught inside it, so they land in the
                    // catch below and both fetches are skipped.
                    await VerifySensorCreationTime(selectedSensor.SensorEquipmentId);
                    if (IsValidSensor)
                    {
                        // Step 4 : Get graph data
                        await GetDataSetsforGraphView(SelectedStartDate, SelectedEndDate, interval);
                        // The table starts from the first day of the range. It loads only after
                        // the graph fetch has completed, because that fetch is awaited.
                        await GetDataSetsforTableView(SelectedStartDate);
                    }
                    else
                    {
                        // The alert shows the creation time in dd-MMM-yyyy hh:mm tt form. After
                        // it, the table is emptied, the pagination is hidden, and the chart
                        // becomes an empty PlotModel with no axes or series.
                        await DisplayAlert("Sensor does not exist",selectedSensor.SensorName+" sensor created on : "+SensorCreationDateTime.ToString("dd-MMM-yyyy hh:mm tt") +". Hence no previous data recorded before sensor creation time.", "Ok");
                        AllDataPoints = new ObservableCollection<DataSet>();
                        IsPaginationLayoutVisible = false;
                        LineCurve = new PlotModel();
                    }
                    
                }
                return;
            }
            catch (Exception ex)
            {
                // Capturing Exceptions.
                RaiseException(ex.Message);
            }
            finally
            {
                LoaderPageHandler.Instance.StopLoader();
            }
        }

        /// <summary>
        /// Execute icon refresh tapped command
        /// </summary>
        private void ExecuteIconRefreshTappedCommand()
        {
            // UpdateGraphAndTableValues is async void and is not awaited, so the page counter is
            // reset once it yields. The table load then calls ToggleButtons again when its rows
            // arrive.
            UpdateGraphAndTableValues();
            SetInitialPaginationIconStatus();
        }

        /// <summary>
        /// Method to execute toggle history page view icon tap event.
        /// 
        /// </summary>
        /// Added method for toggling between table and graphview
        private void ExecuteIconGraphTableSwapViewCommand()
        {
            // Swapping to the table greys the add-parameter text and shows the graph icon.
            // Swapping back restores the accent color and the table icon. Both colors are looked
            // up by resource key on every swap, so those keys must exist in the application
            // resources.
            if (IsTableViewVisible)
            {
                IsTableViewVisible = false;
                IsGraphViewVisible = true;
                ImgSrcHistoricalData = iconTableView;
                AddParameterTextColor = Color.FromHex(Application.Current.Resources["AccentDarkColor"].ToString());
            }
            else
            {
                IsTableViewVisible = true;
                IsGraphViewVisible = false;
                ImgSrcHistoricalData = iconGraphView;
                AddParameterTextColor = Color.FromHex(Application.Current.Resources["DisableGreyColor"].ToString());
            }
        }

        /// <summary>
        /// Method to process date from startdate to enddate API result.
        /// </summary>
        /// <param name="startDate">Start date</param>
        /// <param name="endDate">end date</param>
        /// <param name="interval">calculated interval</param>
        private async Task GetDataSetsforGraphView(DateTime startDate, DateTime endDate, string interval)
        {
            // The point list is replaced before the fetch. A fetch that fails therefore leaves the
            // rebuilt chart empty instead of showing the previous range.
            AllGraphDataSource = new List<Item>();
            try
            {
                // The plant id comes from secure storage. The sensor is read again from
                // StorageContainer here instead of from selectedSensor.
                string plantId = await SecureStorage.GetAsync("Plantid");
                LiveDashboardUIBindingModel currentSensor = StorageContainer.Instance.newliveValue;

                // The API receives the range start first and the end second. Both times are
                // converted to UTC, and the epoch value is multiplied by 1000 to give
                // milliseconds.
                long endDateTime = endDate.ToUniversalTime().ToEpochTime() * 1000;
                long startDateTime = startDate.ToUniversalTime().ToEpochTime() * 1000;
                AllGraphData = await APIController.Instance.GetGraphViewSingleSensorDataAsync(plantId, interval, currentSensor?.SensorModelName,
                    currentSensor?.SensorEquipmentIotId, startDateTime, endDateTime);

                if (AllGraphData != null)
                {
                    // Splitting on white space keeps only the first and last words. For example,
                    // Flow rate m3/h becomes "Flow\n ( m3/h )", and a single word such as Humidity
                    // appears on both lines.
                    if (AllGraphData?.Axes[1] != null)
                    {
                        ParameterName = AllGraphData.Axes[1];
                        ParameterName = ParameterName.Split().First() + "\n ( " + ParameterName.Split().Last() + " )";
                    }
                    // When DataPoints is missing, the conversion is skipped, the radio icons are
                    // left unchanged, and only the finally block below rebuilds the chart.
                    if (AllGraphData.DataPoints != null)
                    {
                        AddGraphDataSourcetoSingleLineCurve(AllGraphData.DataPoints);
                    }
                }

                return;
            }
            catch (Exception ex)
            {
                // Capturing Exceptions.
                RaiseException(ex.Message);
            }
            finally
            {
                // Runs in every case, so after a reload the chart is always a scatter chart bound
                // to the new point list.
                LineCurve = CreateScatteredLineChart();
            }

        }

        /// <summary>
        /// Method to construct Item class for Graphplotting from graph API data.
        /// </summary>
        /// <param name="graphDataPoints"></param>
        private void AddGraphDataSourcetoSingleLineCurve(List<List<string>> graphDataPoints)
        {
            try
            {
                // Each row is a millisecond Unix timestamp and a value, both as text. A row is
                // skipped when either cell is empty or when the value does not parse as a number
                // in the invariant culture.
                for (int i = 0; i < graphDataPoints.Count; i++)
                {
                    if (!string.IsNullOrEmpty(graphDataPoints[i][0]) && !string.IsNullOrEmpty(graphDataPoints[i][1]))
                    {
                        if (double.TryParse(graphDataPoints[i][1], NumberStyles.Float, CultureInfo.InvariantCulture, out double result))
                        {
                            // X is the timestamp in device local time. Y is rounded to two
                            // decimals with the default round-half-to-even rule of Math.Round:
                            // 3.14159 becomes 314.159, rounds to 314 and ends as 3.14. A timestamp
                            // that long.Parse rejects throws and ends the loop, and the points
                            // added before it stay in the list.
                            AllGraphDataSource.Add(new Item
                            {
                                X = DateTimeOffset.FromUnixTimeMilliseconds(long.Parse(graphDataPoints[i][0])).LocalDateTime,
                                Y = (float)Math.Round(result * 100f) / 100f
                            });
                        }
                       
                    }

                }
                return;

            }
            catch (Exception ex)
            {
                // Capturing Exceptions.
                RaiseException(ex.Message);
            }
            finally
            {
                // Runs even after a failure. It rebuilds the chart as a scatter chart over
                // whatever points were added and selects the scatter radio icon.
                SetDefaultCurveType();
            }
        }

        /// <summary>
        /// Method to set default curve type to scatter curve
        /// </summary>
        private void SetDefaultCurveType()
        {
            ExecuteScatteredCurveCommand();
        }

        /// <summary>
        /// Selects the continuous radio icon and replaces the chart with a new line chart over the
        /// same points. Nothing is fetched.
        /// </summary>
        private void ExecuteContinousCurveCommand()
        {
            ScatteredCurveImageSource = iconRadioButtonUnSelectedGrey;
            ContinousCurveImageSource = iconRadioButtonSelectedBlue;
            LineCurve = CreateContinousLineChart();
        }

        /// <summary>
        /// Works like the continuous command but uses the marker-only series. It is also the
        /// default applied at the end of every graph conversion.
        /// </summary>
        private void ExecuteScatteredCurveCommand()
        {
            ScatteredCurveImageSource = iconRadioButtonSelectedBlue;
            ContinousCurveImageSource = iconRadioButtonUnSelectedGrey;
            LineCurve = CreateScatteredLineChart();
        }

        /// <summary>
        /// Method to create a continous line chart by adding line curve to graph.
        /// </summary>
        /// <returns>PlotModel</returns>
        private PlotModel CreateContinousLineChart()
        {
            // Axes are added first, then the series, then the tracker handler. Each call builds a
            // new PlotModel, so tracker handlers never pile up on one model.
            PlotModel lineModel = new PlotModel();
            AddXAxisToGraph(lineModel);
            AddYaxisToGraph(lineModel);
            AddLineSeriesToGraph(lineModel);
            AddTrackerToGraph(lineModel);
            return lineModel;
        }

        /// <summary>
        ///  Method to create a scattered line chart by adding scatter line curve to graph.
        /// </summary>
        /// <returns></returns>
        private PlotModel CreateScatteredLineChart()
        {
            // Builds the same axes as the continuous chart, so switching curve type changes only
            // the series.
            PlotModel lineModel = new PlotModel();
            AddXAxisToGraph(lineModel);
            AddYaxisToGraph(lineModel);
            AddScatterLineSeriesToGraph(lineModel);
            AddTrackerToGraph(lineModel);
            return lineModel;
        }

        private void AddTrackerToGraph(PlotModel paramDetailPlotModel)
        {
            // InvalidatePlot(true) makes OxyPlot read the series data again from each ItemsSource
            // before the model is drawn.
            paramDetailPlotModel.TrackerChanged += paramDetailPlotModel_TrackerChanged;
            paramDetailPlotModel.InvalidatePlot(true);

        }

        /// <summary>
        /// Method to create a line curve .
        /// </summary>
        private void AddLineSeriesToGraph(PlotModel paramDetailPlotModel)
        {

            // A stroke thickness of 4 draws connected lines. DataFieldX and DataFieldY name the X
            // and Y properties of Item by string, so renaming those properties breaks the plot.
            ContinuousCurve = new LineSeries
            {
                Title = ParameterName,
                DataFieldX = "X",
                DataFieldY = "Y",
                StrokeThickness = 4,
                ItemsSource = AllGraphDataSource
            };
            paramDetailPlotModel.Series.Add(ContinuousCurve);
        }

        /// <summary>
        /// Method to create a scatter linecurve.
        /// </summary>
        private void AddScatterLineSeriesToGraph(PlotModel paramDetailPlotModel)
        {
            // A stroke thickness of 0 hides the connecting line, so each point shows only as a
            // green circle marker.
            ScatteredCurve = new LineSeries
            {
                Title = ParameterName,
                DataFieldX = "X",
                DataFieldY = "Y",
                StrokeThickness = 0,
                MarkerType = MarkerType.Circle,
                MarkerFill = OxyColors.Green,
                MarkerStrokeThickness = 0,
                ItemsSource = AllGraphDataSource
            };
            paramDetailPlotModel.Series.Add(ScatteredCurve);
        }

        /// <summary>
        /// Added method to create y axis type and text rotation etc.
        /// </summary>
        /// <param name="paramDetailPlotModel"></param>
        private void AddYaxisToGraph(PlotModel paramDetailPlotModel)
        {

            // The y axis can be panned and zoomed. Its title is ParameterName as it stands when
            // the chart is built.
            paramDetailPlotModel.Axes.Add(new LinearAxis
            {
                Title = ParameterName,
                IsPanEnabled = true,
                IsZoomEnabled = true,
                Angle = 0,
                Position = AxisPosition.Left,
                MajorGridlineStyle = LineStyle.Solid,
                MinorGridlineStyle = LineStyle.Dot,
                TickStyle = TickStyle.Outside
            }
               );
        }

        /// <summary>
        /// Added method to create X axis type and text rotation etc.
        /// </summary>
        /// <param name="paramDetailPlotModel"></param>
        private void AddXAxisToGraph(PlotModel paramDetailPlotModel)
        {
            // This axis plots the X times of the points. Zero padding makes the axis end exactly
            // at the first and last points instead of leaving extra space.
            paramDetailPlotModel.Axes.Add(
                     new DateTimeAxis
                     {
                         Position = AxisPosition.Bottom,
                         Title = "",
                         Angle = 0,
                         MinorGridlineStyle = LineStyle.Dot,
                         MajorGridlineStyle = LineStyle.Solid,
                         IsZoomEnabled = true,
                         IsPanEnabled = true,
                         MaximumPadding = 0.0,
                         MinimumPadding = 0.0,
                         TickStyle = TickStyle.Crossing,
                     }
                 );
        }

        /// <summary>
        /// Event handler for tracker changed.
        /// </summary>
        private void paramDetailPlotModel_TrackerChanged(object sender, OxyPlot.TrackerEventArgs e)
        {
            // Text with fewer than five lines, a time that does not parse, or a hit item that is
            // not an Item throws here. The empty catch swallows it, so no message appears.
            try
            {
                if (e != null)
                {
                    if (e.HitResult?.Text != null)
                    {
                        var trackerText = e.HitResult.Text.Split('\n');
                        string formatedDateText = trackerText[2].Replace(':', ' ').Trim();
                        var dateValue = string.Empty;
                        if (formatedDateText.Contains("AM") || formatedDateText.Contains("PM"))
                        {
                            dateValue = DateTime.Parse(formatedDateText).ToString("dd-MMM-yyyy hh:mm tt");

                        }
                        else
                        {
                            dateValue = DateTime.ParseExact(formatedDateText, "dd/MM/yyyy HH mm ss", null).ToString("dd-MMM-yyyy hh:mm tt");

                        }
                        Item item = new Item();
                        if (e.HitResult.Item != null)
                        {
                            item = e.HitResult.Item as Item;
                        }
                        var parameter = trackerText[4].Split(':')[0];
                        // The value comes from the Y of the hit item, not from the tracker text,
                        // and is formatted with the default float format of the device culture.
                        var trackerMessage = "Date: " + dateValue + "\n" + trackerText[3] + parameter + ": " + item.Y.ToString();
                        GlobalUtils.Instance.ShowSnackBarMessage(trackerMessage, 4);
                    }
                }
            }
            catch (Exception)
            {
            }

        }
        /// <summary>
        /// Method to process data from endate to startdate API result.
        /// </summary>
        /// <param name="startDate">start date</param>
        private async Task GetDataSetsforTableView(DateTime startDate)
        {
            try
            {
                // Starts its own loader while the one started by UpdateGraphAndTableValues is
                // still running. Its finally block stops it.
                LoaderPageHandler.Instance.StartLoader();
                AllTabularDataPoint = new List<DataSet>();
                string plantId = await SecureStorage.GetAsync("Plantid");
                long endDateTime;
                long startDateTime;
                // When the sensor was created strictly inside the selected range, the first page
                // runs from the creation time to the following midnight. That page is dated with
                // the creation day instead of the start day, so Next and Previous page whole days
                // from it. Otherwise the page covers the start day from 00:00 to 23:59.
                if (SelectedStartDate.Ticks < SensorCreationDateTime.Ticks && SensorCreationDateTime.Ticks < SelectedEndDate.Ticks)
                {
                    endDateTime = SensorCreationDateTime.Date.AddDays(1).ToEpochTime() * 1000;
                    startDateTime = SensorCreationDateTime.ToEpochTime() * 1000;
                    TabularViewSelectedDate = SensorCreationDateTime.Date;
                }
                else
                {
                    // Both ends are converted to UTC before the epoch value is taken and scaled to
                    // milliseconds.
                    endDateTime = startDate.AddMinutes(1439).ToUniversalTime().ToEpochTime() * 1000;
                    startDateTime = startDate.ToUniversalTime().ToEpochTime() * 1000;
                }

                // Reads the sensor from selectedSensor, which was captured when the view model was
                // created.
                AllTabularData = await APIController.Instance.GetTableViewSingleSensorDataAsync(plantId, selectedSensor?.SensorModelName, selectedSensor?.SensorEquipmentIotId, startDateTime, endDateTime);

                // The Unix epoch in UTC. Each row timestamp is added to it as milliseconds and
                // then shown in local time.
                var origin = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                
                if (AllTabularData != null)
                {
                    // Adding Main value column title
                    if (AllTabularData.Headers[1] != null)
                    {
                        // For example, a header of kPa gives "  Main Value \n ( kPa )".
                        MainValueColumnTitle = string.Format("  Main Value \n ( {0} )", AllTabularData.Headers[1]);
                    }
                    // The stored unit is needed whenever Headers[2] contains "Temp". A unit never
                    // stored counts as °F, as on the settings page. A unit other than °F or °C
                    // leaves the sub value title as it was.
                    var unitValue = await SecureStorage.GetAsync("TempUnitSelected") ?? "°F";
                    // Adding Sub value column title as Unit preference for Temperature Sensor
                    if (AllTabularData.Headers[2] != null)
                    {
                        // A header containing Temp gets its title from the unit preference instead
                        // of from the header text. Any other header is shown as it is.
                        if (AllTabularData.Headers[2].Contains("Temp"))
                        {
                            if (unitValue.Equals("°F"))
                            {
                                SubValueColumnTitle = "  Sub Value \n ( Temp °F )";
                            }
                            else if (unitValue.Equals("°C"))
                            {
                                SubValueColumnTitle = "  Sub Value \n ( Temp °C )";
                            }
                        }
                        else
                        {
                            SubValueColumnTitle = string.Format("  Sub Value \n ( {0} )", AllTabularData.Headers[2]);

                        }
                    }

                    // Rows are built and shown only when Values is present. When Values is
                    // missing, the no-data alert further down runs instead.
                    List<List<string>> dataPoint = new List<List<string>>();
                    string measuredValue;
                    string subValue;
                    if (AllTabularData.Values != null)
                    {
                        dataPoint = AllTabularData.Values;
                        for (int i = 0; i < dataPoint.Count; i++)
                        {
                            // Reset per row, so an empty cell shows empty.
                            measuredValue = string.Empty;
                            subValue = string.Empty;
                            // Rows whose timestamp cell is the literal text null are dropped. The
                            // timestamp is parsed outside the inner try blocks, so a bad one ends
                            // the whole load in the outer catch, and none of the rows gathered so
                            // far are shown.
                            if (dataPoint[i][0] != "null")
                            {
                                long longDate = long.Parse(dataPoint[i][0]);
                                try
                                {
                                    if (!string.IsNullOrEmpty(dataPoint[i][1]))
                                    {
                                        // A value longer than five characters keeps only its first
                                        // five, with no rounding: 23.4567 becomes 23.45 and
                                        // -12.345 becomes -12.3. A missing cell leaves empty text.
                                        if (dataPoint[i][1].Length > 5)
                                        {
                                            measuredValue = dataPoint[i][1].Substring(0, 5);
                                        }
                                        else
                                        {
                                            measuredValue = dataPoint[i][1];
                                        }
                                    }
                                }
                                catch (Exception)
                                {
                                }

                                // Adding Logic to convert temperature with respect to unit preference.
                                try
                                {
                                    if (!string.IsNullOrEmpty(dataPoint[i][2]))
                                    {
                                        if (dataPoint[i][2].Length > 5)
                                        {
                                            subValue = dataPoint[i][2].Substring(0, 5);
                                        }
                                        else
                                        {
                                            subValue = dataPoint[i][2];
                                        }

                                        // Conversion depends on both the preference and the
                                        // header. A °F preference converts unless the header
                                        // already says °F, and a °C preference converts only when
                                        // the header says °F. If parsing or conversion throws, the
                                        // truncated text is kept. A converted value is written
                                        // with ToString in the device culture and is not cut to
                                        // five characters.
                                        if (AllTabularData.Headers[2].Contains("Temp"))
                                        {
                                            if (unitValue.Equals("°F"))
                                            {
                                                if (!AllTabularData.Headers[2].Contains("°F"))
                                                {
                                                    subValue = UnitConversionHandler.Instance.ConvertTemperature(float.Parse(subValue, CultureInfo.InvariantCulture.NumberFormat), UnitConversionHandler.TemperatureUnit.Fahrenheit).ToString();
                                                }
                                            }
                                            else if (unitValue.Equals("°C"))
                                            {
                                                if (AllTabularData.Headers[2].Contains("°F"))
                                                {
                                                    subValue = UnitConversionHandler.Instance.ConvertTemperature(float.Parse(subValue, CultureInfo.InvariantCulture.NumberFormat), UnitConversionHandler.TemperatureUnit.Celsius).ToString();
                                                }
                                            }
                                        }
                                    }
                                }
                                catch (Exception)
                                {
                                }
                                
                                // ToggleButtons parses this Date string back with the same
                                // "dd-MMM-yyyy HH:mm:ss" pattern and the device culture, so both
                                // must change together.
                                AllTabularDataPoint.Add(new DataSet()
                                {
                                    Date = origin.AddMilliseconds(longDate).ToLocalTime().ToString("dd-MMM-yyyy HH:mm:ss"),
                                    MeasuredValue = measuredValue,
                                    SubValue = subValue
                                });
                            }
                        }

                        // Copies the rows into AllDataPoints, shows the pagination, and then sets
                        // the arrows from the new first row.
                        LoadFirstTimeInitialTabularViewRecords(AllTabularDataPoint);
                        ToggleButtons();
                        return;
                    }

                    // Reached only when the response has no Values. The alert names the sensor and
                    // the page day, the table is emptied, and the pagination stays visible with
                    // its count label.
                    string noDataMessage = "Sensor " + selectedSensor.SensorName+" "+GlobalUtils.Instance.TranslateKeyText("sensorModule.HistoricalData.NoDataFoundMessage", GlobalVariables.LanguageResourceIds.SENSORMODULE) + TabularViewSelectedDate.Date.ToString("dd-MMM-yyyy");
                    await DisplayAlert(GlobalUtils.Instance.TranslateKeyText("Misc.Alert", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), noDataMessage, GlobalUtils.Instance.TranslateKeyText("Misc.Ok", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
                    AllDataPoints = new ObservableCollection<DataSet>();
                    LoadFirstTimeInitialTabularViewRecords(AllDataPoints.ToList());
                    ToggleButtons();
                }
                return;
            }
            catch (Exception ex)
            {
                // Capturing Exceptions.
                RaiseException(ex.Message);
                // On failure the pagination is hidden, and the table keeps the rows it showed
                // before the load.
                IsPaginationLayoutVisible = false;
            }
            finally
            {
                LoaderPageHandler.Instance.StopLoader();
            }
        }

        private async Task VerifySensorCreationTime(string equipmentId)
        {
            // The stored sub value, without its first six characters, is sent as the user id. A
            // missing stored value passes null.
            var userId = await SecureStorage.GetAsync("sub");
            userId = userId?.Substring(6);
            SensorCreationDateResponse = await APIController.Instance.GetEquipmentCreationDate(equipmentId, userId);
            SensorCreationDateTime = SensorCreationDateResponse.CreateDate;
            // The sensor is valid only when it was created strictly before 23:59 of the end day.
            // For example, one created at noon on the end day is valid, while one created the next
            // day is not.
            if (SensorCreationDateTime.Ticks < SelectedEndDate.Ticks)
            {
                IsValidSensor = true;
            }
            else
            {
                IsValidSensor = false;
            }

        }

        private void SetInitialPaginationIconStatus()
        {
            // Puts the table on page 0 and sets the arrows from whatever rows are shown at that
            // moment.
            currentPageNumber = 0;
            ToggleButtons();
        }

        /// <summary>
        /// This method performs 3 tasks;
        /// 1) Load Results received from API to list
        /// 2) Set the records info text for the selected date
        /// 3) Show the pagination layout
        /// </summary>
        private void LoadFirstTimeInitialTabularViewRecords(List<DataSet> allTabularDataPoint)
        {
            // Wraps the given list in a new ObservableCollection, which copies its items, so later
            // changes to AllTabularDataPoint do not reach the table.
            AllDataPoints = new ObservableCollection<DataSet>(allTabularDataPoint);
            DataSetsCountInfo = GlobalUtils.Instance.TranslateKeyText("sensorModule.HistoricalData.RecordsForText", GlobalVariables.LanguageResourceIds.SENSORMODULE) +" "+ TabularViewSelectedDate.ToString("dd-MMM-yyyy");
            IsPaginationLayoutVisible = true;
        }

        private void ExecutePreviousButtonClickedCommand()
        {

            // Moves the page day back by one and reloads it. GenerateTableViewRecordsperPage is
            // async void and is not awaited, so the counter update and ToggleButtons here run
            // before the new rows arrive. The reload calls ToggleButtons again once it has them.
            TabularViewSelectedDate = TabularViewSelectedDate.AddDays(-1);
            GenerateTableViewRecordsperPage(TabularViewSelectedDate);
            currentPageNumber--;
            ToggleButtons();
        }


        private async void GenerateTableViewRecordsperPage(DateTime currentSelectedDateTime)
        {
            await LoadOneDayTabularRecords(currentSelectedDateTime);
            // Sets the count label after the load, naming the day now in TabularViewSelectedDate.
            DataSetsCountInfo = GlobalUtils.Instance.TranslateKeyText("sensorModule.HistoricalData.RecordsForText", GlobalVariables.LanguageResourceIds.SENSORMODULE) +" "+ TabularViewSelectedDate.ToString("dd-MMM-yyyy");
        }

        /// <summary>
        /// Loads one table day from its midnight to 23:59, with both ends converted to UTC. Rows
        /// are built with the same rules as the first-page load but without the sensor-creation
        /// adjustment. Page days are always midnights, because they step whole days from a start
        /// midnight or from a creation day's Date.
        /// </summary>
        private async Task LoadOneDayTabularRecords(DateTime startDate)
        {
            try
            {
                LoaderPageHandler.Instance.StartLoader();
                AllTabularDataPoint = new List<DataSet>();
                string plantId = await SecureStorage.GetAsync("Plantid");
                DateTime endDate = startDate.AddMinutes(1439);
                //Convert dates to UniversalTime and then extract epoch values
                long endDateTime = endDate.ToUniversalTime().ToEpochTime() * 1000;
                long startDateTime = startDate.ToUniversalTime().ToEpochTime() * 1000;
                //epochs are calculated for UTC time.
                AllTabularData = await APIController.Instance.GetTableViewSingleSensorDataAsync(plantId, selectedSensor?.SensorModelName, selectedSensor?.SensorEquipmentIotId, startDateTime, endDateTime);

                DateTime origin = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                if (AllTabularData != null)
                {
                    if (AllTabularData.Headers[1] != null)
                    {
                        MainValueColumnTitle = string.Format("  Main Value \n ( {0} )", AllTabularData.Headers[1]);
                    }
                    var unitValue = await SecureStorage.GetAsync("TempUnitSelected") ?? "°F";
                    if (AllTabularData.Headers[2] != null)
                    {
                        if (AllTabularData.Headers[2].Contains("Temp"))
                        {
                            if (unitValue.Equals("°F"))
                            {
                                SubValueColumnTitle = "  Sub Value \n ( Temp °F )";
                            }
                            else if (unitValue.Equals("°C"))
                            {
                                SubValueColumnTitle = "  Sub Value \n ( Temp °C )";
                            }
                        }
                        else
                        {
                            SubValueColumnTitle = string.Format("  Sub Value \n ( {0} )", AllTabularData.Headers[2]);

                        }
                    }

                    List<List<string>> dataPoint = new List<List<string>>();
                    string measuredValue;
                    string subValue;
                    if (AllTabularData.Values != null)
                    {
                        dataPoint = AllTabularData.Values;
                        for (int i = 0; i < dataPoint.Count; i++)
                        {
                            measuredValue = string.Empty;
                            subValue = string.Empty;
                            // Same row rules as the first page: literal null timestamps are
                            // skipped, cells are cut to five characters, and temperatures follow
                            // the unit preference.
                            if (dataPoint[i][0] != "null")
                            {
                                long longDate = long.Parse(dataPoint[i][0]);
                                try
                                {
                                    if (!string.IsNullOrEmpty(dataPoint[i][1]))
                                    {
                                        if (dataPoint[i][1].Length > 5)
                                        {
                                            measuredValue = dataPoint[i][1].Substring(0, 5);
                                        }
                                        else
                                        {
                                            measuredValue = dataPoint[i][1];
                                        }
                                    }
                                }
                                catch (Exception)
                                {
                                }

                                // Adding Logic to convert temperature with respect to unit preference.
                                try
                                {
                                    if (!string.IsNullOrEmpty(dataPoint[i][2]))
                                    {
                                        if (dataPoint[i][2].Length > 5)
                                        {
                                            subValue = dataPoint[i][2].Substring(0, 5);
                                        }
                                        else
                                        {
                                            subValue = dataPoint[i][2];
                                        }

                                        if (AllTabularData.Headers[2].Contains("Temp"))
                                        {
                                            if (unitValue.Equals("°F"))
                                            {
                                                if (!AllTabularData.Headers[2].Contains("°F"))
                                                {
                                                    subValue = UnitConversionHandler.Instance.ConvertTemperature(float.Parse(subValue, CultureInfo.InvariantCulture.NumberFormat), UnitConversionHandler.TemperatureUnit.Fahrenheit).ToString();
                                                }
                                            }
                                            else if (unitValue.Equals("°C"))
                                            {
                                                if (AllTabularData.Headers[2].Contains("°F"))
                                                {
                                                    subValue = UnitConversionHandler.Instance.ConvertTemperature(float.Parse(subValue, CultureInfo.InvariantCulture.NumberFormat), UnitConversionHandler.TemperatureUnit.Celsius).ToString();
                                                }
                                            }
                                        }
                                    }
                                }
                                catch (Exception)
                                {
                                }

                                AllTabularDataPoint.Add(new DataSet()
                                {
                                    Date = origin.AddMilliseconds(longDate).ToLocalTime().ToString("dd-MMM-yyyy HH:mm:ss"),
                                    MeasuredValue = measuredValue,
                                    SubValue = subValue
                                });
                            }
                        }

                        LoadFirstTimeInitialTabularViewRecords(AllTabularDataPoint);
                        ToggleButtons();
                        return;
                    }
                    // As on the first page, a response without Values shows the no-data alert for
                    // the page day and an empty table with the pagination still visible.
                    string noDataMessage = "Sensor " +selectedSensor.SensorName+" "+GlobalUtils.Instance.TranslateKeyText("sensorModule.HistoricalData.NoDataFoundMessage", GlobalVariables.LanguageResourceIds.SENSORMODULE) + TabularViewSelectedDate.Date.ToString("dd-MMM-yyyy");
                    await DisplayAlert(GlobalUtils.Instance.TranslateKeyText("Misc.Alert", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), noDataMessage, GlobalUtils.Instance.TranslateKeyText("Misc.Ok", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
                    AllDataPoints = new ObservableCollection<DataSet>();
                    LoadFirstTimeInitialTabularViewRecords(AllDataPoints.ToList());
                    ToggleButtons();
                }
                return;
            }
            catch (Exception ex)
            {
                // Capturing Exceptions.
                RaiseException(ex.Message);
                IsPaginationLayoutVisible = false;
            }
            finally
            {
                LoaderPageHandler.Instance.StopLoader();
            }
        }

        private void ExecuteNextButtonClickedCommand()
        {
            // The reverse of Previous: the page day moves forward one, the counter goes up, and
            // the arrows are set now and again when the reload finishes.
            TabularViewSelectedDate = TabularViewSelectedDate.AddDays(1);
            GenerateTableViewRecordsperPage(TabularViewSelectedDate);
            currentPageNumber++;
            ToggleButtons();
        }

        private void ToggleButtons()
        {
            // totalDays is the number of whole days from the first shown row to 23:59 of the range
            // end, and it is 0 when no rows are shown. The row date is parsed with the current
            // culture, which is also the culture the loaders used to format it.
            var totalRecordsInDays = (AllDataPoints != null && AllDataPoints.Count > 0) ? (SelectedEndDate - DateTime.ParseExact(AllDataPoints[0].Date, "dd-MMM-yyyy HH:mm:ss", CultureInfo.CurrentCulture)) : new TimeSpan();
            int totalDays = totalRecordsInDays.Days;
            // Covers the first page with nothing left to count. Next is enabled only when at least
            // a whole day remains after the page day. For example, a range from yesterday to today
            // with no rows leaves 1 day 23:59 from yesterday's midnight to today 23:59, so Next is
            // on.
            if (currentPageNumber <= 0 && totalDays == 0)
            {
                if ((SelectedEndDate - TabularViewSelectedDate).Days >= 1)
                {
                    PreviousButtonEnableState = false;
                    NextButtonEnableState = true;
                    IconPaginationPrevious = iconPaginationPreviousGrey;
                    IconPaginationNext = iconPaginationNextBlue;
                }
                else
                {
                    PreviousButtonEnableState = false;
                    NextButtonEnableState = false;
                    IconPaginationPrevious = iconPaginationPreviousGrey;
                    IconPaginationNext = iconPaginationNextGrey;
                }
            }
            else if (currentPageNumber == 0 && totalDays >= 1)
            {
                PreviousButtonEnableState = false;
                NextButtonEnableState = true;
                IconPaginationPrevious = iconPaginationPreviousGrey;
                IconPaginationNext = iconPaginationNextBlue;
            }
            else if (currentPageNumber == totalDays)
            {
                if (totalDays >= 1)
                {
                    PreviousButtonEnableState = true;
                    NextButtonEnableState = true;
                    IconPaginationPrevious = iconPaginationPreviousBlue;
                    IconPaginationNext = iconPaginationNextBlue;
                }
                else
                {
                    PreviousButtonEnableState = true;
                    NextButtonEnableState = false;
                    IconPaginationPrevious = iconPaginationPreviousBlue;
                    IconPaginationNext = iconPaginationNextGrey;
                }
            }
            else if (currentPageNumber > 0 && currentPageNumber < totalDays)
            {
                PreviousButtonEnableState = true;
                NextButtonEnableState = true;
                IconPaginationPrevious = iconPaginationPreviousBlue;
                IconPaginationNext = iconPaginationNextBlue;
            }
            else if (currentPageNumber > totalDays)
            {
                if (totalDays >= 1)
                {
                    PreviousButtonEnableState = true;
                    NextButtonEnableState = true;
                    IconPaginationPrevious = iconPaginationPreviousBlue;
                    IconPaginationNext = iconPaginationNextBlue;
                }
                else if (totalDays == 0)
                {
                    if ((SelectedEndDate - TabularViewSelectedDate).Days >= 1)
                    {
                        PreviousButtonEnableState = true;
                        NextButtonEnableState = true;
                        IconPaginationPrevious = iconPaginationPreviousBlue;
                        IconPaginationNext = iconPaginationNextBlue;
                    }
                    else
                    {
                        PreviousButtonEnableState = true;
                        NextButtonEnableState = false;
                        IconPaginationPrevious = iconPaginationPreviousBlue;
                        IconPaginationNext = iconPaginationNextGrey;
                    }
                }
                else
                {
                    PreviousButtonEnableState = true;
                    NextButtonEnableState = false;
                    IconPaginationPrevious = iconPaginationPreviousBlue;
                    IconPaginationNext = iconPaginationNextGrey;
                }
            }
        }

        private async void ExecuteCompareLabelTappedCommand()
        {
            // Navigates by page name through Prism. No parameters are passed, so the current range
            // does not go along.
            await NavigationService.NavigateAsync("CompareParameterHistoricalDataPage");
        }

        private void BindNavigationBarItems()
        {
            // The title is translated, and the sensor name falls back to the stored serial number
            // when the stored name is null or empty.
            PageTitle = BralaRa.Common.Utilities.GlobalUtils.Instance.TranslateKeyText("sensorModule.pageTitle.ViewRecordedValues", GlobalVariables.LanguageResourceIds.SENSORMODULE);
            FacilityName = StorageContainer.Instance.selectedPlantName;
            var sensorName = StorageContainer.Instance.selectedSensorName;
            if (!string.IsNullOrEmpty(sensorName))
            {
                SensorName = sensorName;
            }
            else
            {
                SensorName = StorageContainer.Instance.selectedSensorSerialNumber;
            }
        }
        #endregion

        #region -- Navigation --
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // Only fills in the navigation bar, because the data load has already started in the
            // constructor.
            base.OnNavigatedTo(parameters);
            BindNavigationBarItems();
        }
       
        #endregion

        #region -- Public Helper class --
        /// <summary>
        /// Item class to plot graph.
        /// </summary>
        public class Item
        {
            /// <summary>
            /// The chart series find X and Y by name through DataFieldX and DataFieldY, so these
            /// property names must stay as they are.
            /// </summary>
            public DateTime X { get; set; }

            public float? Y { get; set; }
        }

        /// <summary>
        /// Dataset class for tabularview.
        /// </summary>
        public class DataSet
        {
            /// <summary>
            /// Date is dd-MMM-yyyy HH:mm:ss in device local time and culture, and ToggleButtons
            /// parses it back in that form. Both values are kept as display text.
            /// </summary>
            public string Date { get; set; }

            public string MeasuredValue { get; set; }

            public string SubValue { get; set; }
        }
        #endregion
    }

}
