/*
 * Starts the Prism and Xamarin.Forms app and prepares the translated text files it runs on.
 * OnInitialized sets the server base URL and starts PrepareAppResources. That method copies the
 * embedded per-language JSON files into local app data once, loads local and server asset
 * revisions, and downloads any module whose revision differs. OnInitialized does not await it, so
 * startup goes on to store a default language and navigate while the resource work is still
 * running. Navigation leads to the reminder notification page, the live data page or the login
 * page, using the page-to-view-model map built in RegisterTypes. OnStart and OnResume attach the
 * connectivity handler, which sends the user to login when all network access is lost.
 */
using BralaRa.Common.Core;
using BralaRa.Common.Utilities;
using BralaRa.Model;
using BralaRa.Pages.Dashboard;
using BralaRa.Pages.Login;
using BralaRa.Pages.Menu;
using BralaRa.Pages.Menu.ContactUs;
using BralaRa.Pages.Menu.FacilityAlerts;
using BralaRa.Pages.Menu.FacilityLogBookMessages;
using BralaRa.Pages.Menu.FacilityMaintenance;
using BralaRa.Pages.Menu.Settings;
using BralaRa.Pages.Menu.UserProfile;
using BralaRa.Pages.SensorDetails.Alerts;
using BralaRa.Pages.SensorDetails.HistoricalData;
using BralaRa.Pages.SensorDetails.LabValue;
using BralaRa.Pages.SensorDetails.LogBook;
using BralaRa.Pages.SensorDetails.Maintenance;
using BralaRa.Pages.SensorDetails.Reminders;
using BralaRa.Pages.SensorDetails.SensorMenus;
using BralaRa.Pages.SensorDetails.SensorSettings;
using BralaRa.Pages.SensorDetails.ShareSensorData;
using BralaRa.Pages.SensorDetails.SuggestedMaintenance;
using BralaRa.Pages.SensorDetails.ThresholdAlarms;
using BralaRa.ViewModels.Dashboard;
using BralaRa.ViewModels.Login;
using BralaRa.ViewModels.Menu;
using BralaRa.ViewModels.Menu.ContactUs;
using BralaRa.ViewModels.Menu.FacilityAlerts;
using BralaRa.ViewModels.Menu.FacilityLogBookMessages;
using BralaRa.ViewModels.Menu.FacilityMaintenance;
using BralaRa.ViewModels.Menu.Settings;
using BralaRa.ViewModels.Menu.UserProfile;
using BralaRa.ViewModels.SensorDetails;
using BralaRa.ViewModels.SensorDetails.HistoricalData;
using BralaRa.ViewModels.SensorDetails.LabValue;
using BralaRa.ViewModels.SensorDetails.LogBookData;
using BralaRa.ViewModels.SensorDetails.Reminders;
using BralaRa.ViewModels.SensorDetails.SensorSettings;
using BralaRa.ViewModels.SensorDetails.ThresholdAlarms;
using BralaRa.Services;
using BralaRa.Services.Database;
using BralaRa.Views;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Prism;
using Prism.Ioc;
using Prism.Navigation;
using Prism.Unity;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static BralaRa.Common.Core.GlobalVariables;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]

namespace BralaRa
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class App : PrismApplication
	{
		public static string ReminderId { get; set; }
		private readonly Assembly _assembly = Assembly.GetExecutingAssembly();
		/// <summary>
		/// Set only by the constructor that takes a notification type, and empty otherwise.
		/// </summary>
		public string _notificationType=string.Empty;
		/// <summary>
		/// Revisions read from the local asset-revisions.json, or from the embedded copy when that
		/// file is absent. It stays null when neither source yields text, and then no module is
		/// ever downloaded.
		/// </summary>
		private AppAssetsVersion localAssetsVersion;
		/// <summary>
		/// Stays null when the device has no internet access at startup, which skips the comparison
		/// and the downloads.
		/// </summary>
		private AppAssetsVersion remoteAssetsVersion;

		public App() : this(null) { }
		public App(IPlatformInitializer initializer) : base(initializer, true) { }
		/// <summary>
		/// Used when a platform starts the app on behalf of a notification, keeping the given type
		/// in _notificationType.
		/// </summary>
		public App(IPlatformInitializer initializer, string notificationType) : base(initializer, true) { _notificationType = notificationType; }
		/// <summary>
		/// Static access to the navigation service for code outside App. It is null until
		/// OnInitialized assigns it.
		/// </summary>
		public static INavigationService PrismNavigation { get; private set; }

		protected override async void OnInitialized()
		{
			try
			{
				// The base URL is set first, because PrepareAppResources asks the server for its
				// asset revisions.
				SetAppCurrentEnvironment(GlobalVariables.Environments.PROD);
				// Not awaited: PrepareAppResources runs until its first await and then returns
				// here, so downloads and file writes can still be running after navigation below.
				PrepareAppResources();
				PrismNavigation = NavigationService;
				// The language is set to en_US only when none is stored, so a chosen language
				// stays whichever runs first of this and PrepareAppResources' read of the key.
				if (string.IsNullOrEmpty(await SecureStorage.GetAsync("LanguageKey")))
				{
					await SecureStorage.SetAsync("LanguageKey", "en_US");
				}
				// Loads App.xaml's resources before any page is shown, so pages can use them.
				InitializeComponent();

				// IsNotify comes from GlobalVariables through the static using. When it is set,
				// startup shows the reminder page instead of the normal login or dashboard path.
				if (IsNotify)
				{
					NavigateToDetailsPage();
				}
				else
				{
					NavigateToMainPage();
				}
			}
			catch (Exception exception)
			{
				// Exceptions up to this point are only written to debug output. Navigation methods
				// are async void and not awaited, so their own failures do not reach this catch.
				System.Diagnostics.Debug.WriteLine(exception);
			}
		}

		protected override void RegisterTypes(IContainerRegistry containerRegistry)
		{
			// Each registration lets Prism build a page from its type name inside a navigation
			// URI. For example, "LoginPage" creates LoginPage with LoginPageViewModel as its
			// binding context. Names used in NavigateAsync strings must match these registrations.
			containerRegistry.RegisterForNavigation<NavigationPage>();
			containerRegistry.RegisterForNavigation<LoginPage, LoginPageViewModel>();
			containerRegistry.RegisterForNavigation<CustomerInactivePage, CustomerInactivePageViewModel>();
			containerRegistry.RegisterForNavigation<CustomerNotAllowedPage, CustomerNotAllowedPageViewModel>();
			containerRegistry.RegisterForNavigation<CustomerNotAuthorizedPage, CustomerNotAuthorizedPageViewModel>();
			containerRegistry.RegisterForNavigation<BralaRaMasterDetailPage, BralaRaMasterDetailPageViewModel>();
			containerRegistry.RegisterForNavigation<LiveDataPage, LiveDataPageViewModel>();
			containerRegistry.RegisterForNavigation<SelectPlantPage, SelectPlantPageViewModel>();
			containerRegistry.RegisterForNavigation<ContactUsMenuPage, ContactUsMenuPageViewModel>();
			containerRegistry.RegisterForNavigation<FacilityAlertsListPage, FacilityAlertsListPageViewModel>();
			containerRegistry.RegisterForNavigation<FacilityAlertDetailPage, FacilityAlertDetailPageViewModel>();
			containerRegistry.RegisterForNavigation<FacilityLogBookMessageListingPage, FacilityLogBookMessageListingPageViewModel>();
			containerRegistry.RegisterForNavigation<FacilityLogBookMessageDetailPage, FacilityLogBookMessageDetailPageViewModel>();
			containerRegistry.RegisterForNavigation<LogbookCollectionViewPage, LogbookCollectionViewPageViewModel>();
			containerRegistry.RegisterForNavigation<FacilityMaintenanceListPage, FacilityMaintenanceListPageViewModel>();
			containerRegistry.RegisterForNavigation<FacilityMaintenanceDetailPage, FacilityMaintenanceDetailPageViewModel>();
			containerRegistry.RegisterForNavigation<AppSettingsPage, AppSettingsPageViewModel>();
			containerRegistry.RegisterForNavigation<NotificationSettingPage, NotificationSettingsPageViewModel>();
			containerRegistry.RegisterForNavigation<UnitSettingsPage, UnitSettingsPageViewModel>();
			containerRegistry.RegisterForNavigation<SettingTabbedPage, SettingTabbedPageViewModel>();
			containerRegistry.RegisterForNavigation<SystemSettingsPage, SystemSettingsPageViewModel>();
			containerRegistry.RegisterForNavigation<CustomerProfilePage, CustomerProfilePageViewModel>();
			containerRegistry.RegisterForNavigation<EditCustomerProfilePage, EditCustomerProfilePageViewModel>();
			// This view model is named with its namespace because that namespace is not among the
			// using directives.
			containerRegistry.RegisterForNavigation<SensorMenuPage, ViewModels.SensorDetails.SensorMenus.SensorMenuPageViewModel>();
			containerRegistry.RegisterForNavigation<SensorSubMenuPage, SensorSubMenuPageViewModel>();
			containerRegistry.RegisterForNavigation<SensorSettingsPage, SensorSettingsPageViewModel>();
			containerRegistry.RegisterForNavigation<LogBookListPage, LogBookListPageViewModel>();
			containerRegistry.RegisterForNavigation<LogBookDetailPage, LogBookDetailPageViewModel>();
			containerRegistry.RegisterForNavigation<HistoricalDataPage, HistoricalDataPageViewModel>();
			containerRegistry.RegisterForNavigation<CompareParameterHistoricalDataPage, CompareParameterHistoricalDataPageViewModel>();
			// The Alerts and Maintenance view models are written in full for the same reason:
			// their namespaces are not imported.
			containerRegistry.RegisterForNavigation<AlertsListPage, BralaRa.ViewModels.SensorDetails.Alerts.AlertsListPageViewModel>();
			containerRegistry.RegisterForNavigation<AlertsDetailPage, BralaRa.ViewModels.SensorDetails.Alerts.AlertsDetailPageViewModel>();
			containerRegistry.RegisterForNavigation<AddNewMaintenancePage, BralaRa.ViewModels.SensorDetails.Maintenance.AddNewMaintenancePageViewModel>();
			containerRegistry.RegisterForNavigation<AllMaintenanceListPage, BralaRa.ViewModels.SensorDetails.Maintenance.AllMaintenanceListPageViewModel>();
			containerRegistry.RegisterForNavigation<MaintenanceDetailPage, BralaRa.ViewModels.SensorDetails.Maintenance.MaintenanceDetailPageViewModel>();
			containerRegistry.RegisterForNavigation<AddNewReminderPage, AddNewReminderPageViewModel>();
			containerRegistry.RegisterForNavigation<RemindersDetailPage, RemindersDetailPageViewModel>();
			containerRegistry.RegisterForNavigation<RemindersListPage, RemindersListPageViewModel>();
			containerRegistry.RegisterForNavigation<ReminderNotificationPage, ReminderNotificationPageViewModel>();
			containerRegistry.RegisterForNavigation<AddNewLabValuePage, AddNewLabValuePageViewModel>();
			containerRegistry.RegisterForNavigation<LabValueListPage, LabValueListPageViewModel>();
			containerRegistry.RegisterForNavigation<LabValueDetailPage, LabValueDetailPageViewModel>();
			containerRegistry.RegisterForNavigation<ThresholdAlarmsListPage, ThresholdAlarmsListPageViewModel>();
			containerRegistry.RegisterForNavigation<ThresholdAlarmsDetailPage, ThresholdAlarmsDetailPageViewModel>();
			containerRegistry.RegisterForNavigation<AddNewThresholdAlarmPage, AddNewThresholdAlarmPageViewModel>();
			containerRegistry.RegisterForNavigation<ActivePastAlarmTabbedPage, ActivePastAlarmTabbedPageVM>();
			// These three pages are registered without a view model type.
			containerRegistry.RegisterForNavigation<ShareSensorDataPage>();
			containerRegistry.RegisterForNavigation<SuggestedMaintenanceListPage>();
			containerRegistry.RegisterForNavigation<SuggestedMaintenanceDetailPage>();
		}

		private async void NavigateToDetailsPage()
		{
			// Cleared before navigating, so a later OnResume does not open the reminder page a
			// second time.
			IsNotify = false;
			await NavigationService.NavigateAsync($"ReminderNotificationPage");
		}

		/// <summary>
		/// Navigates to Main Page with the workflow logic.
		/// </summary>
		private async void NavigateToMainPage()
		{
			// SecureStorage on iOS is backed by the Keychain, which can outlive an uninstall. So
			// on the first launch ever, every stored value is removed, including IsLoggedIn, and
			// the login page is shown.
			if (VersionTracking.IsFirstLaunchEver && DeviceInfo.Platform == DevicePlatform.iOS)
			{
				SecureStorage.RemoveAll();
				await NavigationService.NavigateAsync($"LoginPage");
			}
			else
			{
				// The flag is stored as the string "true". Any other value, including null when
				// the key is missing, counts as logged out.
				string isLoggedIn = await SecureStorage.GetAsync("IsLoggedIn");
				// Both conditions are needed: a logged-in user who is offline at startup still
				// lands on the login page.
				if (Connectivity.NetworkAccess == NetworkAccess.Internet && isLoggedIn == "true")
				{
					// The leading slash makes this an absolute navigation that replaces the whole
					// stack. It builds the master-detail page with a NavigationPage hosting
					// LiveDataPage as its detail.
					await NavigationService.NavigateAsync("/BralaRaMasterDetailPage/NavigationPage/LiveDataPage");
				}
				else
				{
					await NavigationService.NavigateAsync($"LoginPage");
				}
			}
		}

		protected override void OnStart()
		{
			// Subscribes the connectivity handler once at launch. OnResume handles later
			// re-subscription.
			InitializeConnectivityHandler();
			InitiateMicrosoftAppCenter();
		}

		protected override void OnSleep()
		{
			base.OnSleep();
		}

		protected override void OnResume()
		{
			// Removing before adding keeps a single subscription, even though OnStart has already
			// attached the same handler.
			Connectivity.ConnectivityChanged -= OnConnectivityChanged;
			Connectivity.ConnectivityChanged += OnConnectivityChanged;
			
			// Resuming while IsNotify is set opens the reminder page, just as startup does.
			if (IsNotify)
			{
				NavigateToDetailsPage();
			}
		}

		/// <summary>
		/// Initiates the microsoft app center.
		/// </summary>
		private void InitiateMicrosoftAppCenter()
		{
			// One configuration string carries a key for each platform, separated by semicolons.
			// Analytics and Crashes are the App Center services started with it.
			AppCenter.Start("android=<android-app-secret>;ios=<ios-app-secret>;",
						typeof(Analytics), typeof(Crashes));
		}

		/// <summary>
		/// Initializes the connectivity handler.
		/// </summary>
		private void InitializeConnectivityHandler()
		{
			Connectivity.ConnectivityChanged += OnConnectivityChanged;
		}

		/// <summary>
		/// Called when connectivity is changed.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		private void OnConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
		{
			try
			{
				// Only a complete loss of access (NetworkAccess.None) forces the login page.
				// Limited, local or unknown access falls into the else branch and shows the
				// connected message.
				if (e.NetworkAccess == NetworkAccess.None)
				{
					// Navigation and messages change the UI, so the work is queued onto the main
					// thread rather than run on whatever thread raised the event.
					Device.BeginInvokeOnMainThread(async () =>
					{
						await NavigationService.NavigateAsync("LoginPage");

						//Navigate back to login page and show the offline message. After you logged back in, you can go back to the page normally.
						GlobalUtils.Instance.ShowOfflineMessage(GlobalUtils.Instance.TranslateKeyText("Misc.Internet.AppOffline", LanguageResourceIds.DASHBOARDMODULE), 3);
					});
				}
				else
				{
					// Both messages are translated from the dashboard module's JSON and passed the
					// same value 3 as their second argument.
					GlobalUtils.Instance.ShowOnlineMessage(GlobalUtils.Instance.TranslateKeyText("Misc.Internet.Connected", LanguageResourceIds.DASHBOARDMODULE), 3);
				}
			}
			catch (Exception exception)
			{
				Debug.WriteLine(exception);
			}
		}

		private void SetAppCurrentEnvironment(GlobalVariables.Environments selectedEnv)
		{
			// BASEURL is static, so this instance exists only to compute the URL for the chosen
			// environment.
			AppURLs appURLs = new AppURLs();
			try
			{
				AppURLs.BASEURL = appURLs.SetBaseUrl(selectedEnv);
			}
			catch (Exception ex)
			{
				// If SetBaseUrl throws, BASEURL keeps whatever value it had before, and startup
				// continues with only the message logged.
				Debug.WriteLine(ex.Message);
				return;
			}
		}

		private async void GetSecretKeyAsync()
		{
			DatabaseProvider databaseProvider = new DatabaseProvider();
			await databaseProvider.GetSecureStorageKey();
		}

		/// <summary>
		/// Copies the resources if doesnt exists.
		/// </summary>
		private async void PrepareAppResources()
		{
			try
			{
				// currentLanguage is the shared static from GlobalVariables.
				// DownloadAssetsFromServer reads it to choose both the revision entry and the
				// target folder.
				currentLanguage = await SecureStorage.GetAsync("LanguageKey");

				if(string.IsNullOrEmpty(currentLanguage))
                {
					currentLanguage = "en_US";
					await SecureStorage.SetAsync("LanguageKey", currentLanguage);

				}
				// Copying must come before LoadLocalAssetVersions, so that on a fresh install the
				// local asset-revisions.json already exists when it is read.
				CopyResourcesIfDoesntExists();
				LoadLocalAssetVersions();
				await LoadRemoteAssetsVersion();
				// If either side is missing (offline, no revisions found, or a null server
				// result), the update is skipped and the bundled or previously downloaded files
				// stay in use.
				if (localAssetsVersion != null && remoteAssetsVersion != null)
				{
					// When AppAssetsVersion.Equals reports a difference, each module is compared
					// on its own below, and only modules whose revisions differ are downloaded.
					if (!localAssetsVersion.Equals(remoteAssetsVersion))
					{
						await DownloadAssetsFromServer();
					}
				}
			}
			catch (Exception exception)
			{
				// A failed download, read or parse ends the whole update here, with only a debug
				// log.
				System.Diagnostics.Debug.WriteLine(exception);
			}
		}

		/// <summary>
		/// Are there any new assets from the Server, if so it will be downloaded.
		/// </summary>
		/// <returns>The new assets from server.</returns>
		/// NOTE: By going monolith not using Prism Modularity, should work better on Startup Time.
		private async Task DownloadAssetsFromServer()
		{
			ResourceModules localAssets = new ResourceModules();
			ResourceModules remoteAssets = new ResourceModules();

			// Only en_US and fr_FR have their own revision entries. Any other code compares EnUs
			// revisions but still downloads into its own folder; for example, "de_DE" uses EnUs
			// revisions while writing to Resources/Languages/de_DE.
			switch (currentLanguage)
			{
				case "en_US":
					localAssets = localAssetsVersion.EnUs;
					remoteAssets = remoteAssetsVersion.EnUs;
					break;
				case "fr_FR":
					localAssets = localAssetsVersion.FrFr;
					remoteAssets = remoteAssetsVersion.FrFr;
					break;
				default:
					localAssets = localAssetsVersion.EnUs;
					remoteAssets = remoteAssetsVersion.EnUs;
					break;
			}

			// The seven blocks below repeat the same steps for one module each. Each compares that
			// module's local and server revisions, downloads the module's JSON for currentLanguage
			// over the local copy, and rewrites asset-revisions.json from localAssetsVersion.
			if (localAssets.Menumodule != remoteAssets.Menumodule)
			{
				string jsonFileName = LanguageResourceIds.MENUMODULE + ".json";
				string localJsonPath = GetLocalFileDirectory($"Resources/Languages/{currentLanguage}/{jsonFileName}");
				// The download is awaited before the revision is recorded. If it throws, the
				// exception goes to PrepareAppResources' catch, this revision stays old, and the
				// remaining modules are not checked on this launch.
				await APIController.Instance.DownloadAndSave(currentLanguage, jsonFileName, localJsonPath);

				var localAssetRevisionsPath = GetLocalFileDirectory("Resources/asset-revisions.json");

				if (File.Exists(localAssetRevisionsPath))
				{
					File.Delete(localAssetRevisionsPath);
				}

				// Only this module's entry of the current language takes the server revision, so
				// a module that has not downloaded yet stays stale and is tried again.
				localAssets.Menumodule = remoteAssets.Menumodule;
				// The revisions file is written after each module rather than once at the end, so
				// it reflects every module finished so far.
				File.WriteAllText(localAssetRevisionsPath, JsonConvert.SerializeObject(localAssetsVersion));
			}
			// Same steps for the log book data module.
			if (localAssets.LogBookData != remoteAssets.LogBookData)
			{
				string jsonFileName = LanguageResourceIds.LOGBOOKDATA + ".json";
				string localJsonPath = GetLocalFileDirectory($"Resources/Languages/{currentLanguage}/{jsonFileName}");
				await APIController.Instance.DownloadAndSave(currentLanguage, jsonFileName, localJsonPath);

				var localAssetRevisionsPath = GetLocalFileDirectory("Resources/asset-revisions.json");

				if (File.Exists(localAssetRevisionsPath))
				{
					File.Delete(localAssetRevisionsPath);
				}

				localAssets.LogBookData = remoteAssets.LogBookData;
				File.WriteAllText(localAssetRevisionsPath, JsonConvert.SerializeObject(localAssetsVersion));
			}

			// Same steps for the log book codes module.
			if (localAssets.LogBookCodes != remoteAssets.LogBookCodes)
			{
				string jsonFileName = LanguageResourceIds.LOGBOOKCODES + ".json";
				string localJsonPath = GetLocalFileDirectory($"Resources/Languages/{currentLanguage}/{jsonFileName}");
				await APIController.Instance.DownloadAndSave(currentLanguage, jsonFileName, localJsonPath);

				var localAssetRevisionsPath = GetLocalFileDirectory("Resources/asset-revisions.json");

				if (File.Exists(localAssetRevisionsPath))
				{
					File.Delete(localAssetRevisionsPath);
				}

				localAssets.LogBookCodes = remoteAssets.LogBookCodes;
				File.WriteAllText(localAssetRevisionsPath, JsonConvert.SerializeObject(localAssetsVersion));
			}
			// Same steps for the sensor sub-module.
			if (localAssets.SensorSubModule != remoteAssets.SensorSubModule)
			{
				string jsonFileName = LanguageResourceIds.SENSORSUBMODULE + ".json";
				string localJsonPath = GetLocalFileDirectory($"Resources/Languages/{currentLanguage}/{jsonFileName}");
				await APIController.Instance.DownloadAndSave(currentLanguage, jsonFileName, localJsonPath);

				var localAssetRevisionsPath = GetLocalFileDirectory("Resources/asset-revisions.json");

				if (File.Exists(localAssetRevisionsPath))
				{
					File.Delete(localAssetRevisionsPath);
				}

				localAssets.SensorSubModule = remoteAssets.SensorSubModule;
				File.WriteAllText(localAssetRevisionsPath, JsonConvert.SerializeObject(localAssetsVersion));
			}

			// The dashboard module holds the Misc.Internet keys that OnConnectivityChanged
			// translates.
			if (localAssets.DashboardModule != remoteAssets.DashboardModule)
			{

				string jsonFileName = LanguageResourceIds.DASHBOARDMODULE + ".json";
				string localJsonPath = GetLocalFileDirectory($"Resources/Languages/{currentLanguage}/{jsonFileName}");
				await APIController.Instance.DownloadAndSave(currentLanguage, jsonFileName, localJsonPath);

				var localAssetRevisionsPath = GetLocalFileDirectory("Resources/asset-revisions.json");

				if (File.Exists(localAssetRevisionsPath))
				{
					File.Delete(localAssetRevisionsPath);
				}

				localAssets.DashboardModule = remoteAssets.DashboardModule;
				File.WriteAllText(localAssetRevisionsPath, JsonConvert.SerializeObject(localAssetsVersion));
			}

			// Same steps for the sensor module.
			if (localAssets.SensorModule != remoteAssets.SensorModule)
			{
				string jsonFileName = LanguageResourceIds.SENSORMODULE + ".json";
				string localJsonPath = GetLocalFileDirectory($"Resources/Languages/{currentLanguage}/{jsonFileName}");
				await APIController.Instance.DownloadAndSave(currentLanguage, jsonFileName, localJsonPath);

				var localAssetRevisionsPath = GetLocalFileDirectory("Resources/asset-revisions.json");

				if (File.Exists(localAssetRevisionsPath))
				{
					File.Delete(localAssetRevisionsPath);
				}

				localAssets.SensorModule = remoteAssets.SensorModule;
				File.WriteAllText(localAssetRevisionsPath, JsonConvert.SerializeObject(localAssetsVersion));
			}

			// Same steps for the suggested maintenance module, the last one checked.
			if (localAssets.SuggestedMaintenanceModule != remoteAssets.SuggestedMaintenanceModule)
			{
				string jsonFileName = LanguageResourceIds.SUGGESTEDMAINTENANCEMODULE + ".json";
				string localJsonPath = GetLocalFileDirectory($"Resources/Languages/{currentLanguage}/{jsonFileName}");
				await APIController.Instance.DownloadAndSave(currentLanguage, jsonFileName, localJsonPath);

				var localAssetRevisionsPath = GetLocalFileDirectory("Resources/asset-revisions.json");

				if (File.Exists(localAssetRevisionsPath))
				{
					File.Delete(localAssetRevisionsPath);
				}

				localAssets.SuggestedMaintenanceModule = remoteAssets.SuggestedMaintenanceModule;
				File.WriteAllText(localAssetRevisionsPath, JsonConvert.SerializeObject(localAssetsVersion));
			}
		}

		private void CopyResourcesIfDoesntExists()
        {
			//Check if a resource directory exists, if not make one.
			string resourceDirectory = GetLocalFileDirectory($"Resources");
			// The copy happens only when the Resources folder itself is missing. If the folder
			// exists, files missing inside it are not restored here.
			if (!Directory.Exists(resourceDirectory))
			{
				//Used to loop for each langauge, and make directories for them.
				foreach (var language in ListOfLanguages())
				{
					// CreateDirectory also creates the missing Resources and Languages parents,
					// which the file copies below need.
					Directory.CreateDirectory(GetLocalFileDirectory($"Resources/Languages/{language}"));
					//Used to loop for resource files, and copy them.
					foreach (var fileName in ListOfLanguageResourcesIds())
					{
						// Every language gets one file for each resource id from
						// ListOfLanguageResourcesIds, copied from the embedded resource with the
						// same path.
						CopyResource($"Resources/Languages/{language}/{fileName}.json");
					}
				}
				// These two files go straight into Resources, which exists at this point because
				// the loop created language folders beneath it.
				CopyResource("Resources/asset-revisions.json");
				CopyResource("Resources/supported-languages.json");
			}
		}

		private void LoadLocalAssetVersions()
        {
			// The local file is preferred because downloads rewrite it. The embedded copy only
			// holds the revisions shipped with the app.
			var localAssetVersionPath = GetLocalFileDirectory("Resources/asset-revisions.json");
			var localAssetVersionString = string.Empty;

			if (File.Exists(localAssetVersionPath))
			{
				localAssetVersionString = File.ReadAllText(localAssetVersionPath);
			}
			else
			{
				var resourcePath = "Resources.asset-revisions.json";
				var assembly = typeof(App).GetTypeInfo().Assembly;
				// Embedded resource names are the assembly name followed by the path with dots,
				// for example "<assembly name>.Resources.asset-revisions.json".
				var stream = assembly.GetManifestResourceStream(assembly.GetName().Name + "." + resourcePath);
				if (stream != null)
				{
					using (var reader = new StreamReader(stream))
					{
						localAssetVersionString = reader.ReadToEnd();
					}
				}
			}

			if (!string.IsNullOrEmpty(localAssetVersionString))
			{
				// A parse error here is not caught locally and ends PrepareAppResources through
				// its catch.
				localAssetsVersion = JsonConvert.DeserializeObject<AppAssetsVersion>(localAssetVersionString);
			}
		}

		/// <summary>
		/// Loads the remote assets version.
		/// </summary>
		/// <returns>The remote assets version.</returns>
		private async Task LoadRemoteAssetsVersion()
        {
			// The server is asked only when NetworkAccess is Internet. Otherwise
			// remoteAssetsVersion stays null and no download happens.
			if (Connectivity.NetworkAccess == NetworkAccess.Internet)
			{
				remoteAssetsVersion = await APIController.Instance.GetAssetsRevision();
			}
		}

		private void CopyResource(string jsonPath)
		{
			// For example, "Resources/Languages/en_US/name.json" becomes
			// "Resources.Languages.en_US.name.json" before the assembly name is prefixed.
			var jsonResource = jsonPath.Replace('/', '.');
			var assembly = typeof(App).GetTypeInfo().Assembly;
			var stream = assembly.GetManifestResourceStream(assembly.GetName().Name + "." + jsonResource);
			// If no embedded resource has that name, nothing is written and no local file is
			// created for it.
			if (stream != null)
			{
				using (var reader = new StreamReader(stream))
				{
					// The folder for the target file must already exist;
					// CopyResourcesIfDoesntExists creates the language folders first.
					using (var fileStream = File.OpenWrite(GetLocalFileDirectory(jsonPath)))
					{
						stream.CopyTo(fileStream);
					}
				}
			}

		}

		public static string GetLocalFileDirectory(string fileName)
		{
			// Paths are relative to LocalApplicationData, so "Resources/asset-revisions.json"
			// resolves to that folder's Resources subfolder. Being public and static, it lets
			// other code find the same files.
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), fileName);
		}
	}
}
