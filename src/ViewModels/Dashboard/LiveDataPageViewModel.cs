/*
 * Shows live sensor readings for the selected plant, grouped by controller. The constructor starts
 * a load on a worker thread. That load picks a plant from the customer's plant list and the values
 * kept in SecureStorage, then calls LoadLiveSensorDataAsync, which fetches gateways, controllers
 * and sensors through LiveDataPageService and turns them into Grouping collections for the page to
 * bind to. A static timer repeats that fetch every 30 seconds while the page is shown, and
 * pull-to-refresh runs the same fetch under a loader. Each row passes through a state table that
 * picks an alert icon and can swap values and units for placeholders such as OFL, ---- or Error.
 */
namespace BralaRa.ViewModels.Dashboard
{
    using BralaRa.Common.Core;
    using static BralaRa.Common.Core.GlobalVariables;
    using BralaRa.Services.ModuleServices.Dashboard;
    using BralaRa.Model;
    using BralaRa.Common.SharedResources;
    using BralaRa.Common.Utilities;
    using Prism.Navigation;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using System.Timers;
    using System.Threading;
    using Prism.Commands;
    using BralaRa.Services;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using System.Windows;

    /// <summary>
    /// Live  data page view model.
    /// </summary>
    public class LiveDataPageViewModel : VMBase
    {
        #region Private Fields
        /// <summary>
        /// Name of the selected plant. The first load sets it from the plant list, and when the
        /// customer has no plants it holds a translated message instead of a plant name.
        /// </summary>
        private string _plantname;
        /// <summary>
        /// Identifier of the plant that LoadLiveSensorDataAsync asks the service about. When it is
        /// null or empty, that method reads it from SecureStorage, and it fetches nothing if the
        /// stored value is empty too.
        /// </summary>
        private string _plantid;
        /// <summary>
        /// Set once in the constructor and used by the row-tap and select-plant handlers to move to
        /// other pages.
        /// </summary>
        readonly INavigationService _navigationService;
        private string _controllerName;
        /// <summary>
        /// Raw gateway list from the most recent fetch. Each fetch replaces it with whatever the
        /// service returned, null included, before the list is checked.
        /// </summary>
        private ObservableCollection<XGateWay> _newLiveDataResponse;
        /// <summary>
        /// Rows the page binds to, one group per controller that reported at least one sensor. Each
        /// fetch replaces the whole collection; it is never edited in place.
        /// </summary>
        private ObservableCollection<Grouping<LiveDataCompleteModel, LiveDashboardUIBindingModel>> _newLiveDataUIBindingResponse;
        /// <summary>
        /// Backing flag for IsRefreshing. ExecuteRefreshCommand sets it back to false when a
        /// refresh finishes.
        /// </summary>
        private bool _isRefreshing;
        /// <summary>
        /// Created lazily by RefreshCommand and then reused, so every binding gets the same command
        /// instance.
        /// </summary>
        private ICommand _refreshCommand;
        private ICommand _imgShareTappedCommand;
        private ICommand _filterTappedCommand;
        /// <summary>
        /// Static, so all instances of this class share one timer. The newest instance owns it
        /// because each constructor disposes the previous timer and replaces it. OnNavigatedTo and
        /// OnNavigatedFrom start and stop whichever timer the field holds at that moment.
        /// </summary>
        public static System.Timers.Timer liveValuesTimer;
        #endregion

        #region Properties

        public string Plantname
        {
            get => _plantname;
            set
            {
                // Strings are compared by value, so setting the same plant name again raises no
                // PropertyChanged.
                if (_plantname != value)
                {
                    _plantname = value;
                    RaisePropertyChanged(nameof(Plantname));
                }
            }
        }

        public string PlantId
        {
            get => _plantid;
            set
            {
                // Same change check as Plantname. When the first load sets this before calling
                // LoadLiveSensorDataAsync, that method can skip its read from SecureStorage.
                if (_plantid != value)
                {
                    _plantid = value;
                    RaisePropertyChanged(nameof(PlantId));
                }
            }
        }

        public string ControllerName
        {
            get => _controllerName;
            set
            {
                // ControllerName has a change check like the other string properties, but nothing
                // in this class assigns it.
                if (_controllerName != value)
                {
                    _controllerName = value;
                    RaisePropertyChanged(nameof(ControllerName));
                }
            }
        }

        public ObservableCollection<XGateWay> NewLiveDataResponse
        {
            get => _newLiveDataResponse;
            set
            {
                // For collections != compares references. Assigning a new collection raises
                // PropertyChanged even when its contents equal the old one, and assigning null
                // after a non-null value raises it too.
                if (_newLiveDataResponse != value)
                {
                    _newLiveDataResponse = value;
                    RaisePropertyChanged(nameof(NewLiveDataResponse));
                }
            }
        }

        public ObservableCollection<Grouping<LiveDataCompleteModel, LiveDashboardUIBindingModel>> NewLiveDataUIBindingResponse
        {
            get => _newLiveDataUIBindingResponse;
            set
            {
                // Every fetch builds a new collection, so this check passes on each fetch and the
                // page rebinds the whole list. That includes the empty collections assigned on
                // errors or empty responses.
                if (_newLiveDataUIBindingResponse != value)
                {
                    _newLiveDataUIBindingResponse = value;
                    RaisePropertyChanged(nameof(NewLiveDataUIBindingResponse));
                }
            }
        }

        /// <summary>
        /// Select plant command
        /// </summary>
        public DelegateCommand SelectPlant_Tapped { get; }

        /// <summary>
        /// Live Data tapped command
        /// </summary>
        public DelegateCommand<LiveDashboardUIBindingModel> LiveData_TappedCommand { get; }

        /// <summary>
        /// To Refresh Async
        /// </summary>
        /// <value>The is refreshing.</value>
        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set
            {
                // No equality check here, so setting false while the flag is already false still
                // raises PropertyChanged.
                _isRefreshing = value;
                RaisePropertyChanged(nameof(IsRefreshing));
            }
        }

        /// <summary>
        /// The refresh command.
        /// </summary>
        /// <value>The refresh command.</value>
        public ICommand RefreshCommand
        {
            get
            {
                // The Xamarin.Forms Command is built on the first get and then returned from the
                // field. It has no can-execute check, so pulling again while a refresh is running
                // starts another one.
                return _refreshCommand ?? (_refreshCommand = new Command(() =>
                {
                    ExecuteRefreshCommand();
                }));
            }
        }

        public ICommand ImgShareTappedCommand
        {
            get
            {
                // Built once and cached the same way as RefreshCommand. The lambda only forwards
                // to ExecuteImgShareTappedCommand.
                return _imgShareTappedCommand ?? (_imgShareTappedCommand =
                           new Command(() =>
                           {
                               ExecuteImgShareTappedCommand();
                           }));
            }
        }

        public ICommand FilterTappedCommand
        {
            get
            {
                // Cached like the other two commands. It forwards to ExecuteFilterTappedCommand,
                // whose body is the same as the share handler's.
                return _filterTappedCommand ?? (_filterTappedCommand =
                          new Command(() =>
                          {
                              ExecuteFilterTappedCommand();
                          }));
            }
        }

        #endregion

        #region FROM PRE  VERSION CODE 

        /// <summary>
        /// Initializes a new instance of the <see cref="LiveDataPageViewModel"/> class.
        /// </summary>
        public LiveDataPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            // Each instance releases the timer of the instance before it, so that one stops
            // polling, and stores a new timer in the static field. The first load runs on a worker
            // thread and is not awaited, so the constructor returns before any data arrives. The
            // commands below are set up while that load runs.
            liveValuesTimer?.Dispose();
            liveValuesTimer = new System.Timers.Timer();
            _navigationService = navigationService;
            Task.Run(async () =>
            {
                await LoadFirstTimeLiveDataAsync();
            });
            // SelectPlant_Tapped is a Prism DelegateCommand with no parameter, which only
            // navigates to the plant picker.
            SelectPlant_Tapped = new DelegateCommand(SelectPlant_TappedExcecuted);
            // The row command takes the tapped LiveDashboardUIBindingModel as its parameter, and
            // that object is what gets stored for the sensor menu.
            LiveData_TappedCommand = new DelegateCommand<LiveDashboardUIBindingModel>(LiveData_TappedCommandExcecuted);
            // The timer starts counting here, before any navigation event. So the first automatic
            // fetch comes about 30 seconds after construction even if OnNavigatedTo has not run
            // yet.
            InitializeAutoRefreshTimer();

        }

        private void InitializeAutoRefreshTimer()
        {
            // The interval is in milliseconds, so 30000 means a fetch every 30 seconds.
            liveValuesTimer.Interval = 30000;
            // AutoReset true makes Elapsed fire again every interval until Stop is called or
            // Enabled becomes false, instead of firing once.
            liveValuesTimer.AutoReset = true;
            // Setting Enabled to true starts the countdown at once. Attaching the handler on the
            // next line is still in time, because the first tick is 30 seconds away.
            liveValuesTimer.Enabled = true;
            liveValuesTimer.Elapsed += AutoRefreshTimerElapsed;
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so this fetch runs off the
        /// UI thread just like the first load. Being async void, it returns to the timer as soon as
        /// the fetch reaches its first await.
        /// </summary>
        private async void AutoRefreshTimerElapsed(object sender, ElapsedEventArgs e)
        {
            await LoadLiveSensorDataAsync();
        }

        /// <summary>
        /// Stores the tapped row and its sensor identity in the StorageContainer singleton, adds
        /// the plant name from SecureStorage, and only then navigates. Every field is written
        /// before NavigateAsync is awaited.
        /// </summary>
        private async void LiveData_TappedCommandExcecuted(LiveDashboardUIBindingModel liveValueSelected)
        {
            try
            {
                // If the command runs with a null row, newliveValue is set to null and the next
                // line throws. The catch reports that message through RaiseException, and no
                // navigation happens.
                StorageContainer.Instance.newliveValue = liveValueSelected;
                StorageContainer.Instance.selectedSensorModelName = liveValueSelected.SensorModelName;
                StorageContainer.Instance.selectedSensorName = liveValueSelected.SensorName;
                StorageContainer.Instance.selectedSensorSerialNumber = liveValueSelected.SensorSerialNumber;
                // The plant name comes from SecureStorage, not from the Plantname property. After
                // a successful first load the two match, because LoadFirstTimeLiveDataAsync writes
                // Plantname under the same key. After a load that found no plants the key has been
                // removed.
                StorageContainer.Instance.selectedPlantName = await SecureStorage.GetAsync("PlantName");
                // Relative Prism navigation pushes SensorMenuPage on top of this page. A failure
                // here is caught and reported like the errors above.
                await _navigationService.NavigateAsync("SensorMenuPage");
            }
            catch (Exception ex)
            {
                // Only the message text is reported. The exception is not rethrown, so the async
                // void method ends normally.
                RaiseException(ex.Message);
            }

        }

        /// <summary>
        /// To get the live date details from service
        /// </summary>

        private async Task LoadLiveSensorDataAsync()
        {
            // The timer or a refresh can run this before PlantId is set in memory, so it falls
            // back to the identifier saved by the first load.
            if (string.IsNullOrEmpty(PlantId))
                PlantId = await SecureStorage.GetAsync("Plantid");

            // If no plant id is found in memory or in storage, the method returns without touching
            // NewLiveDataUIBindingResponse, so the last rows stay on screen.
            if (!string.IsNullOrEmpty(PlantId))
            {
                try
                {

                    // Groups are added to this local collection, and the bound property gets it in
                    // a single assignment once every controller has been processed.
                    var liveDataUIBindingResponse = new ObservableCollection<Grouping<LiveDataCompleteModel, LiveDashboardUIBindingModel>>();

                    // Each fetch creates a new service instance. The result goes straight into
                    // NewLiveDataResponse, so binding subscribers see the raw gateway list before
                    // the grouped rows are ready.
                    NewLiveDataResponse = await new LiveDataPageService().LoadSensorLiveDataAsync(PlantId);

                    List<LiveDataCompleteModel> headerList = new List<LiveDataCompleteModel>();
                    LiveDataCompleteModel dashboard;
                    ObservableCollection<EachSensor> EachRow;
                    List<LiveDashboardUIBindingModel> liveDashboardUIBindingModels;

                    // A null or empty response, or a first gateway with no controllers, gives an
                    // empty list. Otherwise every gateway is walked.
                    if (NewLiveDataResponse != null && NewLiveDataResponse.Count > 0 && NewLiveDataResponse[0].Controllers.Count > 0)
                    {
                        string tempUnitData;
                        // Only the first gateway's controller count is checked above. Every
                        // gateway is still walked here, and each controller with sensors becomes
                        // its own group.
                        for (int k = 0; k < NewLiveDataResponse.Count; k++)
                        {
                            var eachXgateway = NewLiveDataResponse[k];
                            var controllerDataSet = eachXgateway?.Controllers;

                            foreach (var eachController in controllerDataSet)
                            {
                                dashboard = new LiveDataCompleteModel();
                                EachRow = eachController?.Sensors;

                                liveDashboardUIBindingModels = new List<LiveDashboardUIBindingModel>();

                                // The temperature unit choice is read again for each controller,
                                // so a change saved in storage during a fetch affects the
                                // controllers that come after it.
                                tempUnitData = await SecureStorage.GetAsync("TempUnitSelected");

                                // A controller with zero sensors adds no group, so no empty header
                                // reaches the page.
                                if (EachRow.Count > 0)
                                {
                                    foreach (var eachRowValue in EachRow)
                                    {
                                        // "none" is removed from the unit wherever it appears. For
                                        // example, "none" becomes an empty string and "°Cnone"
                                        // becomes "°C", while a null unit stays null.
                                        string UoM = eachRowValue?.MainValue?.Uom;
                                        if (UoM != null && UoM.Contains("none"))
                                        {
                                            UoM = UoM.Replace("none", string.Empty);
                                        }
                                        // Only the sub value may be converted. The main value and
                                        // its unit are passed through unchanged except for the
                                        // "none" removal above.
                                        string subValueName = eachRowValue?.SubValue?.Name;
                                        string subValue = eachRowValue?.SubValue?.Value;
                                        string subUOM = eachRowValue?.SubValue?.Uom;
                                        if (subUOM != null && subUOM.Contains("none"))
                                        {
                                            subUOM = subUOM.Replace("none", string.Empty);
                                        }
                                        // string.Equals is ordinal and case-sensitive, so only a
                                        // sub value named exactly "Temp" is a candidate for
                                        // conversion.
                                        if (string.Equals(subValueName, "Temp"))
                                        {
                                            // The first time no unit preference is stored, "°F" is
                                            // saved as the default and read back. Later rows and
                                            // controllers in the same fetch then use that stored
                                            // value.
                                            if (tempUnitData == null)
                                            {
                                                await SecureStorage.SetAsync("TempUnitSelected", "°F");
                                                tempUnitData = await SecureStorage.GetAsync("TempUnitSelected");
                                            }
                                            // Conversion happens only when the row has a unit and
                                            // that unit differs from the stored preference,
                                            // ignoring case. For example, "°C" against a stored
                                            // "°F" converts, "°f" against "°F" does not, and an
                                            // empty unit is never converted.
                                            if (!string.IsNullOrEmpty(subUOM)
                                                && !subUOM.Equals(tempUnitData, StringComparison.OrdinalIgnoreCase))
                                            {
                                                // If the stored preference is neither "°F" nor "°C",
                                                // neither branch runs and the row keeps its original
                                                // value and unit.
                                                if (tempUnitData.Equals("°F"))
                                                {
                                                    // The value is parsed with the invariant number
                                                    // format, so a reading such as "21.5" parses the
                                                    // same on any device culture. A value that cannot be
                                                    // parsed throws, and the catch at the bottom clears
                                                    // the whole list. The result of ToString uses the
                                                    // current culture.
                                                    subValue =
                                                        UnitConversionHandler.Instance.ConvertTemperature(
                                                      float.Parse(subValue,
                                                      CultureInfo.InvariantCulture.NumberFormat), UnitConversionHandler.TemperatureUnit.Fahrenheit).ToString();
                                                    subUOM = "°F";
                                                }
                                                else if (tempUnitData.Equals("°C"))
                                                {
                                                    subValue = UnitConversionHandler.Instance.ConvertTemperature(
                                                   float.Parse(subValue, CultureInfo.InvariantCulture.NumberFormat), UnitConversionHandler.TemperatureUnit.Celsius).ToString();
                                                    subUOM = "°C";
                                                }
                                            }
                                        }
                                        // Every source field is read with null-conditional access,
                                        // so a missing sensor or reading leaves the matching
                                        // property null instead of throwing here.
                                        liveDashboardUIBindingModels.Add(new LiveDashboardUIBindingModel
                                        {
                                            ControllerName = eachRowValue?.ControllerName,
                                            SensorEquipmentIotId = eachRowValue?.EquipmentIotId,
                                            SensorSerialNumber = eachRowValue?.SerialNumber,
                                            SensorState = eachRowValue?.SensorState,
                                            SensorModelName = eachRowValue?.Model,
                                            SensorSerialId = eachRowValue?.SensorId,
                                            ParameterName = eachRowValue?.MainValue?.Name,
                                            MainValue = eachRowValue?.MainValue?.Value,
                                            MainValueUoM = UoM,
                                            SubValue = subValue,
                                            SubValueUoM = subUOM,
                                            SensorName = eachRowValue?.SensorName,
                                            MainValueMeasuredState = eachRowValue?.MainValue?.ValueState,
                                            SubValueMeasuredState = eachRowValue?.SubValue?.ValueState,
                                            SensorEquipmentId = eachRowValue?.EquipmentId

                                        });

                                        // The whole list built so far is mapped again after each
                                        // row is added. Earlier rows come out the same every time,
                                        // because each case reads only the three state fields and
                                        // writes constant values.
                                        liveDashboardUIBindingModels = DisplaySensorValueByMeasuredValueState(liveDashboardUIBindingModels);

                                    }

                                    // The controller name becomes the group header that the page
                                    // shows above that controller's rows.
                                    dashboard.ListHeaderTitle = eachController?.ControllerName;
                                    dashboard.LiveDataValues = liveDashboardUIBindingModels;
                                    headerList.Add(dashboard);
                                    // The Grouping copies the rows into its own collection. Lists
                                    // changed after this point do not change the group that is
                                    // shown.
                                    liveDataUIBindingResponse.Add(new Grouping<LiveDataCompleteModel, LiveDashboardUIBindingModel>(dashboard, dashboard.LiveDataValues));
                                }

                            }

                        }

                        // A single assignment replaces what the page shows, so it never sees a
                        // half-built list.
                        NewLiveDataUIBindingResponse = liveDataUIBindingResponse;
                    }
                    else
                    {
                        // Clears the list when the response is null or empty or its first gateway
                        // has no controllers.
                        NewLiveDataUIBindingResponse = new ObservableCollection<Grouping<LiveDataCompleteModel, LiveDashboardUIBindingModel>>();
                    }
                }
                catch (Exception ex)
                {
                    // Any failure inside the fetch or the mapping, such as a temperature that
                    // cannot be parsed, reports the message and then shows an empty list.
                    RaiseException(ex.Message);
                    NewLiveDataUIBindingResponse = new ObservableCollection<Grouping<LiveDataCompleteModel, LiveDashboardUIBindingModel>>();
                }
            }

        }

        /// <summary>
        /// Runs the load on a worker thread and awaits it, so the loader close and the
        /// IsRefreshing reset below run when the readings have loaded.
        /// </summary>
        private async void ExecuteRefreshCommand()
        {
            // The loader text here is the fixed word "Refreshing", while the first load uses
            // translated text. The other two arguments are passed as null and an empty string.
            LoaderPageHandler.Instance.StartLoader("Refreshing", null, "");
            await Task.Run(async () =>
            {
                await LoadLiveSensorDataAsync();
            });
            LoaderPageHandler.Instance.StopLoader();
            // Set only after the loader has closed. The flag is reset whether the fetch found
            // rows, cleared the list or returned early for lack of a plant id.
            IsRefreshing = false;
        }

        private void ExecuteImgShareTappedCommand()
        {
            // Shows a translated snackbar message from the dashboard module resources and passes 3
            // as the last argument. Nothing else happens.
            GlobalUtils.Instance.ShowSnackBarMessage(GlobalUtils.Instance.TranslateKeyText("Misc.FeatureNotImplementedText", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), 3);
        }

        private void ExecuteFilterTappedCommand()
        {
            // Same message and arguments as the share command.
            GlobalUtils.Instance.ShowSnackBarMessage(GlobalUtils.Instance.TranslateKeyText("Misc.FeatureNotImplementedText", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), 3);
        }

        /// <summary>
        /// To load the live data on page load for the first time
        /// </summary>
        private async Task LoadFirstTimeLiveDataAsync()
        {
            try
            {
                // The loader opens before any storage or network call, and the finally block
                // closes it however the method ends.
                LoaderPageHandler.Instance.StartLoader(GlobalUtils.Instance.TranslateKeyText("Misc.Loader.LoadingText", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), null, "");
                // Both stored values are read first so the previously selected plant can be found
                // again in the new list.
                var lastSelectedPlant = await SecureStorage.GetAsync("PlantName");
                var lastSelectedPlantID = await SecureStorage.GetAsync("Plantid");

                // If the API returns null, neither branch below runs. No plant is set, nothing is
                // fetched, and only the loader is closed.
                List<Plant> plants = await APIController.Instance.GetPlantListforCustomer();
                if (plants != null)
                {
                    if (plants.Count > 0)
                    {
                        // Matching needs both a stored name and a stored id. If either one is
                        // missing, the first plant in the list is used.
                        if (!string.IsNullOrEmpty(lastSelectedPlant) && !string.IsNullOrEmpty(lastSelectedPlantID))
                        {

                            // Each plant that does not match sets the first plant as the choice. A
                            // plant matching both name and id replaces that choice and stops the
                            // loop. For example, with stored B and list [A, B, C], index 0 selects
                            // A and index 1 selects B and breaks. With no match, A is selected.
                            for (int i = 0; i < plants.Count; i++)
                            {
                                if (plants[i].PlantName.Equals(lastSelectedPlant)
                                   && plants[i].PlantId.Equals(lastSelectedPlantID))
                                {
                                    Plantname = plants[i]?.PlantName;
                                    PlantId = plants[i]?.PlantId;
                                    // The creation time is stored in local time for other parts of
                                    // the app to read through StorageContainer.
                                    StorageContainer.Instance.selectedPlantCreatedOn = plants[i].CreatedOn.ToLocalTime();
                                    break;
                                }
                                else
                                {
                                    Plantname = plants[0]?.PlantName;
                                    PlantId = plants[0]?.PlantId;
                                    StorageContainer.Instance.selectedPlantCreatedOn = plants[0].CreatedOn.ToLocalTime();
                                }
                            }
                        }
                        else
                        {
                            Plantname = plants[0]?.PlantName;
                            PlantId = plants[0]?.PlantId;
                            StorageContainer.Instance.selectedPlantCreatedOn = plants[0].CreatedOn.ToLocalTime();
                        }
                        // The chosen plant is shared through StorageContainer and saved to
                        // SecureStorage before the fetch. Later timer ticks and the tap handler
                        // read it from there.
                        StorageContainer.Instance.selectedPlantName = Plantname;
                        await SecureStorage.SetAsync("PlantName", Plantname);
                        await SecureStorage.SetAsync("Plantid", PlantId);
                        // PlantId is already set at this point, so LoadLiveSensorDataAsync uses it
                        // directly instead of reading storage.
                        await LoadLiveSensorDataAsync();
                    }
                    else
                    {
                        // An empty plant list clears the selection everywhere: in memory, in
                        // StorageContainer and in SecureStorage. No live data fetch is made, so
                        // the rows keep whatever they held before.
                        StorageContainer.Instance.selectedPlantName = string.Empty;
                        PlantId = string.Empty;
                        SecureStorage.Remove("PlantName");
                        SecureStorage.Remove("Plantid");
                        // Plantname holds a translated notice in this case. The property does
                        // double duty as a status label.
                        Plantname = GlobalUtils.Instance.TranslateKeyText("dashboardPage.label.plantNotAvailableInfo", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE);

                    }
                }

            }
            catch (Exception ex)
            {
                // The message is reported and the exception goes no further. Because the
                // constructor does not await this task, errors can only surface this way.
                RaiseException(ex.Message);
            }
            finally
            {
                LoaderPageHandler.Instance.StopLoader();
            }


        }

        /// <summary>
        /// To Navigate to SelectPlant  page
        /// </summary>
        /// <returns>The plant tapped excecuted.</returns>
        private async void SelectPlant_TappedExcecuted()
        {
            // Relative navigation to the plant picker. This view model does not await any result
            // from that page.
            await _navigationService.NavigateAsync("SelectPlantPage");
        }

        /// <summary>
        /// To show the sensor values based on the measured value
        /// </summary>
        /// <returns>The sensor value by measured value state.</returns>
        /// <param name="liveValues">Live values.</param>
        private List<LiveDashboardUIBindingModel> DisplaySensorValueByMeasuredValueState(List<LiveDashboardUIBindingModel> liveValues)
        {
            // Maps each row's SensorState, main state and sub state to an alert icon, and can
            // replace values with placeholders such as "OFL", "----", "Cal", "Error" or a single
            // space. The unit is cleared wherever its value is replaced. Rows are changed in
            // place.
            try
            {
                foreach (var data in liveValues)
                {
                    // Matching is ordinal and case-sensitive. A null or unknown SensorState,
                    // "measuring" in lower case for example, falls to the default case and shows
                    // "Error" for both values.
                    switch (data.SensorState)
                    {
                        case "MEASURING":  //Measrement mode
                            {
                                // A null or empty sub state means the sensor has no sub reading.
                                // The sub value is blanked in every branch of this part, and only
                                // the main state decides the icon and main value.
                                if (string.IsNullOrEmpty(data.SubValueMeasuredState)) //Only main state should be displayed
                                {
                                    var measuredValueStateMain = data.MainValueMeasuredState;

                                    switch (measuredValueStateMain)
                                    {
                                        case "VALID":
                                            {
                                                // A valid main reading keeps its value and unit and
                                                // shows the green tick. For example, MEASURING with
                                                // main VALID and no sub state gives the tick, the
                                                // main value as received, and a blank sub value.
                                                data.AlertImageSource = "icon_right_tick_green.png";
                                                data.SubValue = " ";
                                                data.SubValueUoM = string.Empty;
                                                break;
                                            }
                                        // Overflow shows the text OFL in place of the number and
                                        // clears both units, with an amber icon.
                                        case "OFL":
                                            {
                                                data.AlertImageSource = "icon_alert_amber.png";
                                                data.MainValueUoM = string.Empty;
                                                data.SubValueUoM = string.Empty;
                                                data.MainValue = "OFL";
                                                data.SubValue = " ";
                                                break;
                                            }
                                        // An invalid main reading shows ---- with a red icon. Any
                                        // other main state, null included, falls to default and
                                        // shows blanks.
                                        case "INVALID":
                                            {
                                                data.AlertImageSource = "icon_alert_red.png";
                                                data.MainValueUoM = string.Empty;
                                                data.SubValueUoM = string.Empty;
                                                data.MainValue = "----";
                                                data.SubValue = " ";
                                                break;
                                            }
                                        default:
                                            {
                                                data.AlertImageSource = "icon_alert_red.png";
                                                data.MainValueUoM = string.Empty;
                                                data.SubValueUoM = string.Empty;
                                                data.MainValue = " ";
                                                data.SubValue = " ";
                                                break;
                                            }
                                    }
                                }
                                else // Both the state need to be displayed
                                {
                                    var measuredValueStateMain = data.MainValueMeasuredState;
                                    var measuredValueStateSub = data.SubValueMeasuredState;

                                    // Both states are present here. The main state chooses the
                                    // outer case and the sub state the inner one.
                                    switch (measuredValueStateMain)
                                    {
                                        case "VALID":
                                            {
                                                // With a valid main reading, the main value and unit
                                                // stay as received and only the sub side changes.
                                                // For example, sub OFL gives amber with the sub
                                                // shown as OFL, and sub INVALID gives red with ----.
                                                switch (measuredValueStateSub)
                                                {
                                                    case "VALID":
                                                        {
                                                            data.AlertImageSource = "icon_right_tick_green.png";
                                                            break;
                                                        }
                                                    case "OFL":
                                                        {
                                                            data.AlertImageSource = "icon_alert_amber.png";
                                                            data.SubValueUoM = string.Empty;
                                                            data.SubValue = "OFL";
                                                            break;
                                                        }
                                                    case "INVALID":
                                                        {
                                                            data.AlertImageSource = "icon_alert_red.png";
                                                            data.SubValueUoM = string.Empty;
                                                            data.SubValue = "----";
                                                            break;
                                                        }
                                                    // A missing sub reading still counts as healthy:
                                                    // green tick, main value kept, sub value blanked.
                                                    case "MISSING":
                                                        {
                                                            data.AlertImageSource = "icon_right_tick_green.png";
                                                            data.SubValueUoM = string.Empty;
                                                            data.SubValue = " ";
                                                            break;
                                                        }
                                                    default:
                                                        {
                                                            data.AlertImageSource = "icon_alert_red.png";
                                                            data.MainValueUoM = string.Empty;
                                                            data.SubValueUoM = string.Empty;
                                                            data.MainValue = " ";
                                                            data.SubValue = " ";
                                                            break;
                                                        }
                                                }
                                                break;

                                            }
                                        // With an overflowing main reading, the main value shows
                                        // OFL in every inner case except the default. For example,
                                        // main OFL with sub INVALID gives a red icon, OFL and
                                        // ----, with both units cleared.
                                        case "OFL":
                                            {
                                                switch (measuredValueStateSub)
                                                {
                                                    case "OFL":
                                                        {
                                                            data.AlertImageSource = "icon_alert_amber.png";
                                                            data.MainValueUoM = string.Empty;
                                                            data.SubValueUoM = string.Empty;
                                                            data.MainValue = "OFL";
                                                            data.SubValue = "OFL";
                                                            break;
                                                        }
                                                    case "INVALID":
                                                        {
                                                            data.AlertImageSource = "icon_alert_red.png";
                                                            data.MainValueUoM = string.Empty;
                                                            data.SubValueUoM = string.Empty;
                                                            data.MainValue = "OFL";
                                                            data.SubValue = "----";
                                                            break;
                                                        }
                                                    // Only the main value and unit are replaced here. A
                                                    // valid sub value keeps its number and unit next to
                                                    // OFL.
                                                    case "VALID":
                                                        {
                                                            data.AlertImageSource = "icon_alert_amber.png";
                                                            data.MainValueUoM = string.Empty;
                                                            data.MainValue = "OFL";
                                                            break;
                                                        }
                                                    case "MISSING":
                                                        {
                                                            data.AlertImageSource = "icon_alert_amber.png";
                                                            data.MainValueUoM = string.Empty;
                                                            data.SubValueUoM = string.Empty;
                                                            data.MainValue = "OFL";
                                                            data.SubValue = " ";
                                                            break;
                                                        }
                                                    // An unknown sub state blanks both values, even
                                                    // though the main state is known. This holds for the
                                                    // default case of every outer state case.
                                                    default:
                                                        {
                                                            data.AlertImageSource = "icon_alert_red.png";
                                                            data.MainValueUoM = string.Empty;
                                                            data.SubValueUoM = string.Empty;
                                                            data.MainValue = " ";
                                                            data.SubValue = " ";
                                                            break;
                                                        }

                                                }
                                                break;

                                            }
                                        // Every combination with an invalid main reading shows a
                                        // red icon and ---- for the main value.
                                        case "INVALID":
                                            {
                                                switch (measuredValueStateSub)
                                                {
                                                    case "INVALID":
                                                        {
                                                            data.AlertImageSource = "icon_alert_red.png";
                                                            data.MainValueUoM = string.Empty;
                                                            data.SubValueUoM = string.Empty;
                                                            data.MainValue = "----";
                                                            data.SubValue = "----";
                                                            break;
                                                        }
                                                    // A valid sub reading keeps its number and unit next
                                                    // to the main ----.
                                                    case "VALID":
                                                        {
                                                            data.AlertImageSource = "icon_alert_red.png";
                                                            data.MainValueUoM = string.Empty;
                                                            data.MainValue = "----";
                                                            break;
                                                        }
                                                    case "OFL":
                                                        {
                                                            data.AlertImageSource = "icon_alert_red.png";
                                                            data.MainValueUoM = string.Empty;
                                                            data.SubValueUoM = string.Empty;
                                                            data.MainValue = "----";
                                                            data.SubValue = "OFL";
                                                            break;
                                                        }
                                                    case "MISSING":
                                                        {
                                                            data.AlertImageSource = "icon_alert_red.png";
                                                            data.SubValueUoM = string.Empty;
                                                            data.SubValue = " ";
                                                            data.MainValueUoM = string.Empty;
                                                            data.MainValue = "----";
                                                            break;
                                                        }
                                                    default:
                                                        {
                                                            data.AlertImageSource = "icon_alert_red.png";
                                                            data.MainValueUoM = string.Empty;
                                                            data.SubValueUoM = string.Empty;
                                                            data.MainValue = " ";
                                                            data.SubValue = " ";
                                                            break;
                                                        }
                                                }
                                                break;

                                            }
                                        // An unknown main state blanks both values with a red
                                        // icon, whatever the sub state is.
                                        default:
                                            {
                                                data.AlertImageSource = "icon_alert_red.png";
                                                data.MainValueUoM = string.Empty;
                                                data.SubValueUoM = string.Empty;
                                                data.MainValue = " ";
                                                data.SubValue = " ";
                                                break;
                                            }
                                    }
                                }
                                break;
                            }
                        // Values and units are replaced exactly as in MEASURING for each
                        // combination of states. The difference is the icon: every branch here
                        // uses the maintenance icon, whatever the states are.
                        case "MAINTENANCE":   //Maintenance mode
                            {
                                if (string.IsNullOrEmpty(data.SubValueMeasuredState)) //Only main state should be displayed
                                {
                                    var measuredValueStateMain = data.MainValueMeasuredState;

                                    switch (measuredValueStateMain)
                                    {
                                        case "VALID":
                                            {
                                                data.AlertImageSource = "icon_alert_maintenance.png";
                                                data.SubValue = " ";
                                                data.SubValueUoM = string.Empty;
                                                break;
                                            }
                                        case "OFL":
                                            {
                                                data.AlertImageSource = "icon_alert_maintenance.png";
                                                data.MainValueUoM = string.Empty;
                                                data.SubValueUoM = string.Empty;
                                                data.MainValue = "OFL";
                                                data.SubValue = " ";
                                                break;
                                            }
                                        case "INVALID":
                                            {
                                                data.AlertImageSource = "icon_alert_maintenance.png";
                                                data.MainValueUoM = string.Empty;
                                                data.SubValueUoM = string.Empty;
                                                data.MainValue = "----";
                                                data.SubValue = " ";
                                                break;
                                            }
                                        default:
                                            {
                                                data.AlertImageSource = "icon_alert_maintenance.png";
                                                data.MainValueUoM = string.Empty;
                                                data.SubValueUoM = string.Empty;
                                                data.MainValue = " ";
                                                data.SubValue = " ";
                                                break;
                                            }
                                    }
                                    // This break leaves the SensorState switch, as does the one at
                                    // the end of the else branch. Between them, both branches of
                                    // this case end the section.
                                    break;
                                }
                                else // Both the state need to be displayed
                                {
                                    var measuredValueStateMain = data.MainValueMeasuredState;
                                    var measuredValueStateSub = data.SubValueMeasuredState;

                                    switch (measuredValueStateMain)
                                    {
                                        case "VALID":
                                            {
                                                switch (measuredValueStateSub)
                                                {
                                                    case "VALID":
                                                        {
                                                            data.AlertImageSource = "icon_alert_maintenance.png";
                                                            break;
                                                        }
                                                    case "OFL":
                                                        {
                                                            data.AlertImageSource = "icon_alert_maintenance.png";
                                                            data.SubValueUoM = string.Empty;
                                                            data.SubValue = "OFL";
                                                            break;
                                                        }
                                                    case "INVALID":
                                                        {
                                                            data.AlertImageSource = "icon_alert_maintenance.png";
                                                            data.SubValueUoM = string.Empty;
                                                            data.SubValue = "----";
                                                            break;
                                                        }
                                                    case "MISSING":
                                                        {
                                                            data.AlertImageSource = "icon_alert_maintenance.png";
                                                            data.SubValueUoM = string.Empty;
                                                            data.SubValue = " ";
                                                            break;
                                                        }
                                                    default:
                                                        {
                                                            data.AlertImageSource = "icon_alert_maintenance.png";
                                                            data.MainValueUoM = string.Empty;
                                                            data.SubValueUoM = string.Empty;
                                                            data.MainValue = " ";
                                                            data.SubValue = " ";
                                                            break;
                                                        }
                                                }
                                                break;

                                            }
                                        case "OFL":
                                            {
                                                switch (measuredValueStateSub)
                                                {
                                                    case "OFL":
                                                        {
                                                            data.AlertImageSource = "icon_alert_maintenance.png";
                                                            data.MainValueUoM = string.Empty;
                                                            data.SubValueUoM = string.Empty;
                                                            data.MainValue = "OFL";
                                                            data.SubValue = "OFL";
                                                            break;
                                                        }
                                                    case "INVALID":
                                                        {
                                                            data.AlertImageSource = "icon_alert_maintenance.png";
                                                            data.MainValueUoM = string.Empty;
                                                            data.SubValueUoM = string.Empty;
                                                            data.MainValue = "OFL";
                                                            data.SubValue = "----";
                                                            break;
                                                        }
                                                    case "VALID":
                                                        {
                                                            data.AlertImageSource = "icon_alert_maintenance.png";
                                                            data.MainValueUoM = string.Empty;
                                                            data.MainValue = "OFL";
                                                            break;
                                                        }
                                                    case "MISSING":
                                                        {
                                                            data.AlertImageSource = "icon_alert_maintenance.png";
                                                            data.SubValueUoM = string.Empty;
                                                            data.SubValue = " ";
                                                            data.MainValueUoM = string.Empty;
                                                            data.MainValue = "OFL";
                                                            break;
                                                        }
                                                    default:
                                                        {
                                                            data.AlertImageSource = "icon_alert_maintenance.png";
                                                            data.MainValueUoM = string.Empty;
                                                            data.SubValueUoM = string.Empty;
                                                            data.MainValue = " ";
                                                            data.SubValue = " ";
                                                            break;
                                                        }

                                                }
                                                break;

                                            }
                                        case "INVALID":
                                            {
                                                switch (measuredValueStateSub)
                                                {
                                                    case "INVALID":
                                                        {
                                                            data.AlertImageSource = "icon_alert_maintenance.png";
                                                            data.MainValueUoM = string.Empty;
                                                            data.SubValueUoM = string.Empty;
                                                            data.MainValue = "----";
                                                            data.SubValue = "----";
                                                            break;
                                                        }
                                                    case "VALID":
                                                        {
                                                            data.AlertImageSource = "icon_alert_maintenance.png";
                                                            data.MainValueUoM = string.Empty;
                                                            data.MainValue = "----";
                                                            break;
                                                        }
                                                    case "OFL":
                                                        {
                                                            data.AlertImageSource = "icon_alert_maintenance.png";
                                                            data.MainValueUoM = string.Empty;
                                                            data.SubValueUoM = string.Empty;
                                                            data.MainValue = "----";
                                                            data.SubValue = "OFL";
                                                            break;
                                                        }
                                                    case "MISSING":
                                                        {
                                                            data.AlertImageSource = "icon_alert_maintenance.png";
                                                            data.SubValueUoM = string.Empty;
                                                            data.SubValue = " ";
                                                            data.MainValueUoM = string.Empty;
                                                            data.MainValue = "----";
                                                            break;
                                                        }
                                                    default:
                                                        {
                                                            data.AlertImageSource = "icon_alert_maintenance.png";
                                                            data.MainValueUoM = string.Empty;
                                                            data.SubValueUoM = string.Empty;
                                                            data.MainValue = " ";
                                                            data.SubValue = " ";
                                                            break;
                                                        }
                                                }
                                                break;

                                            }
                                        default:
                                            {
                                                data.AlertImageSource = "icon_alert_maintenance.png";
                                                data.MainValueUoM = string.Empty;
                                                data.SubValueUoM = string.Empty;
                                                data.MainValue = " ";
                                                data.SubValue = " ";
                                                break;
                                            }
                                    }
                                    break;
                                }
                            }
                        // Every branch in this case uses the red icon. Only MISSING states produce
                        // the text Error, and other main states show ----.
                        case "INACTIVE":
                            {
                                if (string.IsNullOrEmpty(data.SubValueMeasuredState)) //Only main state should be displayed
                                {
                                    var measuredValueStateMain = data.MainValueMeasuredState;

                                    switch (measuredValueStateMain)
                                    {
                                        // For example, INACTIVE with main MISSING and no sub state
                                        // shows Error and a blank sub value, with both units
                                        // cleared.
                                        case "MISSING":
                                            {
                                                data.AlertImageSource = "icon_alert_red.png";
                                                data.MainValueUoM = string.Empty;
                                                data.SubValueUoM = string.Empty;
                                                data.MainValue = "Error";
                                                data.SubValue = " ";
                                                break;
                                            }
                                        default:
                                            {
                                                data.AlertImageSource = "icon_alert_red.png";
                                                data.MainValueUoM = string.Empty;
                                                data.SubValueUoM = string.Empty;
                                                data.MainValue = "----";
                                                data.SubValue = " ";
                                                break;
                                            }
                                    }
                                }
                                else //Both state should be displayed..
                                {
                                    var measuredValueStateMain = data.MainValueMeasuredState;
                                    var measuredValueStateSub = data.SubValueMeasuredState;
                                    switch (measuredValueStateMain)
                                    {
                                        case "MISSING":
                                            {
                                                switch (measuredValueStateSub)
                                                {
                                                    case "MISSING":
                                                        {
                                                            data.AlertImageSource = "icon_alert_red.png";
                                                            data.MainValueUoM = string.Empty;
                                                            data.SubValueUoM = string.Empty;
                                                            data.MainValue = "Error";
                                                            data.SubValue = "Error";
                                                            break;
                                                        }
                                                    default:
                                                        {
                                                            data.AlertImageSource = "icon_alert_red.png";
                                                            data.MainValueUoM = string.Empty;
                                                            data.SubValueUoM = string.Empty;
                                                            data.MainValue = "----";
                                                            data.SubValue = "----";
                                                            break;
                                                        }

                                                }
                                                break;
                                            }
                                        // "NULL" is matched as literal text from the data. A null
                                        // reference does not match this case and falls to default,
                                        // which shows ---- for both values.
                                        case "NULL":
                                            {
                                                switch (measuredValueStateSub)
                                                {
                                                    // Main NULL with sub MISSING shows ---- for the main
                                                    // value and blanks the sub value.
                                                    case "MISSING":
                                                        {
                                                            data.AlertImageSource = "icon_alert_red.png";
                                                            data.SubValueUoM = string.Empty;
                                                            data.SubValue = " ";
                                                            data.MainValueUoM = string.Empty;
                                                            data.MainValue = "----";
                                                            break;
                                                        }
                                                    default:
                                                        {
                                                            data.AlertImageSource = "icon_alert_red.png";
                                                            data.MainValueUoM = string.Empty;
                                                            data.SubValueUoM = string.Empty;
                                                            data.MainValue = "----";
                                                            data.SubValue = "----";
                                                            break;
                                                        }

                                                }
                                                break;
                                            }
                                        default:
                                            {
                                                data.AlertImageSource = "icon_alert_red.png";
                                                data.MainValueUoM = string.Empty;
                                                data.SubValueUoM = string.Empty;
                                                data.MainValue = "----";
                                                data.SubValue = "----";
                                                break;
                                            }
                                    }
                                }

                                break;
                            }
                        // Calibration uses the amber icon, and MISSING states show the text Cal.
                        // Every other main state shows ----.
                        case "CALIBRATE":
                            {
                                if (string.IsNullOrEmpty(data.SubValueMeasuredState)) //Only main state should be displayed
                                {
                                    var measuredValueStateMain = data.MainValueMeasuredState;

                                    switch (measuredValueStateMain)
                                    {
                                        case "MISSING":
                                            {
                                                data.AlertImageSource = "icon_alert_amber.png";
                                                data.MainValueUoM = string.Empty;
                                                data.SubValueUoM = string.Empty;
                                                data.MainValue = "Cal";
                                                data.SubValue = " ";
                                                break;
                                            }
                                        default:
                                            {
                                                data.AlertImageSource = "icon_alert_amber.png";
                                                data.MainValueUoM = string.Empty;
                                                data.SubValueUoM = string.Empty;
                                                data.MainValue = "----";
                                                data.SubValue = " ";
                                                break;
                                            }
                                    }
                                }
                                else //Both state should be displayed..
                                {
                                    var measuredValueStateMain = data.MainValueMeasuredState;
                                    var measuredValueStateSub = data.SubValueMeasuredState;
                                    switch (measuredValueStateMain)
                                    {
                                        case "MISSING":
                                            {
                                                switch (measuredValueStateSub)
                                                {
                                                    case "MISSING":
                                                        {
                                                            data.AlertImageSource = "icon_alert_amber.png";
                                                            data.MainValueUoM = string.Empty;
                                                            data.SubValueUoM = string.Empty;
                                                            // Both readings missing during calibration shows Cal
                                                            // for each value.
                                                            data.MainValue = "Cal";
                                                            data.SubValue = "Cal";
                                                            break;
                                                        }
                                                    default:
                                                        {
                                                            data.AlertImageSource = "icon_alert_amber.png";
                                                            data.MainValueUoM = string.Empty;
                                                            data.SubValueUoM = string.Empty;
                                                            data.MainValue = "----";
                                                            data.SubValue = "----";
                                                            break;
                                                        }

                                                }
                                                break;
                                            }
                                        case "NULL":
                                            {
                                                switch (measuredValueStateSub)
                                                {
                                                    case "MISSING":
                                                        {
                                                            // Main NULL with sub MISSING is the only combination
                                                            // in this case that uses the red icon instead of
                                                            // amber.
                                                            data.AlertImageSource = "icon_alert_red.png";
                                                            data.SubValueUoM = string.Empty;
                                                            data.SubValue = " ";
                                                            data.MainValueUoM = string.Empty;
                                                            data.MainValue = "----";
                                                            break;
                                                        }
                                                    default:
                                                        {
                                                            data.AlertImageSource = "icon_alert_amber.png";
                                                            data.MainValueUoM = string.Empty;
                                                            data.SubValueUoM = string.Empty;
                                                            data.MainValue = "----";
                                                            data.SubValue = "----";
                                                            break;
                                                        }

                                                }
                                                break;
                                            }
                                        default:
                                            {
                                                data.AlertImageSource = "icon_alert_amber.png";
                                                data.MainValueUoM = string.Empty;
                                                data.SubValueUoM = string.Empty;
                                                data.MainValue = "----";
                                                data.SubValue = "----";
                                                break;
                                            }

                                    }
                                }

                                break;
                            }
                        // Error mode uses the red icon in every branch. An INVALID main state
                        // shows ----, and anything else blanks the values.
                        case "ERROR":
                            {
                                if (string.IsNullOrEmpty(data.SubValueMeasuredState)) //Only main state should be displayed
                                {
                                    var measuredValueStateMain = data.MainValueMeasuredState;
                                    switch (measuredValueStateMain)
                                    {
                                        case "INVALID":
                                            {
                                                data.AlertImageSource = "icon_alert_red.png";
                                                data.MainValueUoM = string.Empty;
                                                data.SubValueUoM = string.Empty;
                                                data.MainValue = "----";
                                                data.SubValue = " ";
                                                break;
                                            }
                                        default:
                                            {
                                                data.AlertImageSource = "icon_alert_red.png";
                                                data.MainValueUoM = string.Empty;
                                                data.SubValueUoM = string.Empty;
                                                data.MainValue = " ";
                                                data.SubValue = " ";
                                                break;
                                            }
                                    }
                                }
                                else //Both state should be displayed..
                                {
                                    var measuredValueStateMain = data.MainValueMeasuredState;
                                    var measuredValueStateSub = data.SubValueMeasuredState;
                                    switch (measuredValueStateMain)
                                    {
                                        case "INVALID":
                                            {
                                                switch (measuredValueStateSub)
                                                {
                                                    case "INVALID":
                                                        {
                                                            data.AlertImageSource = "icon_alert_red.png";
                                                            data.MainValueUoM = string.Empty;
                                                            data.SubValueUoM = string.Empty;
                                                            data.MainValue = "----";
                                                            data.SubValue = "----";
                                                            break;
                                                        }
                                                    // A missing sub reading blanks the sub value, and
                                                    // the invalid main still shows ----.
                                                    case "MISSING":
                                                        {
                                                            data.AlertImageSource = "icon_alert_red.png";
                                                            data.SubValueUoM = string.Empty;
                                                            data.SubValue = " ";
                                                            data.MainValueUoM = string.Empty;
                                                            data.MainValue = "----";
                                                            break;
                                                        }
                                                    default:
                                                        {
                                                            data.AlertImageSource = "icon_alert_red.png";
                                                            data.MainValueUoM = string.Empty;
                                                            data.SubValueUoM = string.Empty;
                                                            data.MainValue = " ";
                                                            data.SubValue = " ";
                                                            break;
                                                        }

                                                }
                                                break;
                                            }
                                        default:
                                            {
                                                data.AlertImageSource = "icon_alert_red.png";
                                                data.MainValueUoM = string.Empty;
                                                data.SubValueUoM = string.Empty;
                                                data.MainValue = " ";
                                                data.SubValue = " ";
                                                break;
                                            }

                                    }
                                }
                                break;
                            }
                        default:
                            {
                                // Unknown sensor states, null included, show Error for both values
                                // and clear both units with a red icon.
                                data.AlertImageSource = "icon_alert_red.png";
                                data.MainValue = "Error";
                                data.SubValue = "Error";
                                data.MainValueUoM = string.Empty;
                                data.SubValueUoM = string.Empty;
                                break;
                            }
                    }


                }

            }
            catch (Exception ex)
            {
                // An exception reports its message and ends the loop. Rows already processed keep
                // their mapped values, and later rows keep what was received.
                RaiseException(ex.Message);
            }
            // Returns the same list instance that was passed in. The caller assigns it back to its
            // own variable, which already referred to it.
            return liveValues;
        }
        #endregion FROM Previous Version Code 



        #region NAvigation Methods

        /// <summary>
        /// The navigated to  the current page.
        /// </summary>
        /// <returns>The on navigated to.</returns>
        /// <param name="parameters">Parameters.</param>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // This restarts polling when the page is shown again. The next fetch comes one full
            // interval later, not right away. Start already sets Enabled to true, so the next line
            // changes nothing.
            liveValuesTimer.Start();
            liveValuesTimer.Enabled = true;
        }

        /// <summary>
        /// The navigated from the current page.
        /// </summary>
        /// <returns>The on navigated from.</returns>
        /// <param name="parameters">Parameters.</param>
        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            // Stop ends future ticks only. A fetch already running from an earlier tick or a
            // refresh keeps going and can still replace the rows.
            liveValuesTimer.Stop();
            // Closes any loader still on screen, for example one left by a refresh, when the user
            // leaves the page.
            LoaderPageHandler.Instance.StopLoader();
        }

        #endregion Navigation Methods
        #region  Live Data table header  grouping  

        /// <summary>
        /// A collection of rows with a header object in Key. It is used as one group of the grouped
        /// list bound to NewLiveDataUIBindingResponse.
        /// </summary>
        public class Grouping<K, T> : ObservableCollection<T>
        {
            /// <summary>
            /// The private setter means the header can only be set in the constructor.
            /// </summary>
            public K Key { get; private set; }
            public Grouping(K key, IEnumerable<T> items)
            {
                Key = key;
                // The items are copied into the collection's own list. An empty sequence gives an
                // empty group, and a null one throws.
                foreach (T item in items)
                {

                    // Items are added through the protected Items list, so no CollectionChanged
                    // events fire while the group is being built.
                    Items.Add(item);
                }
            }
        }
        #endregion  Live Data table header  grouping  

    }
}
