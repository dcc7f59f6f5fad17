/*
 * Backs the sensor sub-menu page. On construction it copies the live reading held in
 * StorageContainer into bindable properties, starts loading the last maintenance date from the
 * API, and builds the menu list from SensorDetailsSubMenuItems. A tapped menu item arrives through
 * SensorSubMenuTappedCommand and is routed by its icon to one of two outcomes: a page pushed on
 * the current navigation stack, or a translated snackbar message. The log-book command navigates
 * by absolute path instead. The string properties raise change notifications only when the value
 * differs, so setting the same data again is silent.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using static BralaRa.Common.Core.GlobalVariables;
using BralaRa.Common.SharedResources;
using BralaRa.Common.Utilities;
using BralaRa.Model;
using BralaRa.ViewModels.SensorDetails.SensorMenus;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Forms;

namespace BralaRa.ViewModels.SensorDetails
{
	public class SensorSubMenuPageViewModel : VMBase
	{
		#region  private properties
		/// <summary>
		/// Same instance the base class stores; every navigation call in this class goes through
		/// this copy.
		/// </summary>
		INavigationService _navigationService;
		private ObservableCollection<SensorMenu> _sensorSubMenuItems;
		private string _sensorName;
		private string _facilityName;
		private string _pageTitle;
		private string _parameterName;
		private string _sensorNumber;
		private string _sensorSerialNumber;
		private string _controllerName;
		private string _processName;
		private string _mainValue;
		private string _mainValueUoM;
		private string _subValue;
		private string _subValueUoM;
		private string _lastMaintenanceDate;
		private ICommand _showSnackbarCommand;
		private ICommand _navigateToMenuLevelLogBookCommand;
		#endregion

		#region public properties
		/// <summary>
		/// Bound to menu item taps and set once in the constructor, so it needs no setter.
		/// </summary>
		public DelegateCommand<SensorMenu> SensorSubMenuTappedCommand { get; }
		public ObservableCollection<SensorMenu> SensorSubMenuItems
		{
			get { return _sensorSubMenuItems; }
			// Replacing the whole collection notifies the view; adds and removes inside an
			// existing collection are reported by ObservableCollection itself.
			set
			{
				if (_sensorSubMenuItems != value)
				{
					_sensorSubMenuItems = value;
					RaisePropertyChanged(nameof(SensorSubMenuItems));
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
					RaisePropertyChanged(nameof(SensorName));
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
		public string ParameterName
		{
			get { return _parameterName; }
			set
			{
				if (_parameterName != value)
				{
					_parameterName = value;
					RaisePropertyChanged(nameof(ParameterName));
				}
			}
		}
		public string SensorNumber
		{
			get { return _sensorNumber; }
			set
			{
				if (_sensorNumber != value)
				{
					_sensorNumber = value;
					RaisePropertyChanged(nameof(SensorNumber));
				}
			}
		}
		public string SensorSerialNumber
		{
			get { return _sensorSerialNumber; }
			set
			{
				if (_sensorSerialNumber != value)
				{
					_sensorSerialNumber = value;
					RaisePropertyChanged(nameof(SensorSerialNumber));
				}
			}
		}
		public string ControllerName
		{
			get { return _controllerName; }
			set
			{
				if (_controllerName != value)
				{
					_controllerName = value;
					RaisePropertyChanged(nameof(ControllerName));
				}
			}
		}
		public string ProcessName
		{
			get { return _processName; }
			set
			{
				if (_processName != value)
				{
					_processName = value;
					RaisePropertyChanged(nameof(ProcessName));
				}
			}
		}
		public string MainValue
		{
			get { return _mainValue; }
			set
			{
				if (_mainValue != value)
				{
					_mainValue = value;
					RaisePropertyChanged(nameof(MainValue));
				}
			}
		}
		public string MainValueUoM
		{
			get { return _mainValueUoM; }
			set
			{
				if (_mainValueUoM != value)
				{
					_mainValueUoM = value;
					RaisePropertyChanged(nameof(MainValueUoM));
				}
			}
		}
		public string SubValue
		{
			get { return _subValue; }
			set
			{
				if (_subValue != value)
				{
					_subValue = value;
					RaisePropertyChanged(nameof(SubValue));
				}
			}
		}
		public string SubValueUoM
		{
			get { return _subValueUoM; }
			set
			{
				if (_subValueUoM != value)
				{
					_subValueUoM = value;
					RaisePropertyChanged(nameof(SubValueUoM));
				}
			}
		}
		public string LastMaintenanceDate
		{
			get { return _lastMaintenanceDate; }
			set
			{
				if (_lastMaintenanceDate != value)
				{
					_lastMaintenanceDate = value;
					RaisePropertyChanged(nameof(LastMaintenanceDate));
				}
			}
		}
		/// <summary>
		/// Created on first read and cached in the backing field, so every binding gets the same
		/// command instance.
		/// </summary>
		public ICommand ShowSnackbarCommand => _showSnackbarCommand ?? (_showSnackbarCommand = new Command(() =>
		{
			ExecuteShowSnackbarCommand();
		}));
		/// <summary>
		/// Same lazy creation as ShowSnackbarCommand; runs the absolute log-book navigation.
		/// </summary>
		public ICommand NavigateToMenuLevelLogBookCommand => _navigateToMenuLevelLogBookCommand ?? (_navigateToMenuLevelLogBookCommand = new Command(() =>
		{
			ExecuteNavigateToMenuLevelLogBookCommand();
		}));
		#endregion

		public SensorSubMenuPageViewModel(INavigationService navigationService) : base(navigationService)
		{
			_navigationService = navigationService;
			SensorSubMenuTappedCommand = new DelegateCommand<SensorMenu>(SensorSubMenuTappedCommandExecute);

			// Live values are bound first. BindLastMaintanceDate is async void, so it runs until
			// its first await and the constructor goes on to build the menu while the API call is
			// pending. LastMaintenanceDate is filled in later and announced through its change
			// notification.
			BindLiveDataValues();
			BindLastMaintanceDate();
			GenerateSensorMenuItems();
		}

		private void GenerateSensorMenuItems()
		{
			SensorSubMenuItems = new SensorDetailsSubMenuItems().GetMenuItemsforSensorSubMenuPage();
		}

		/// <summary>
		/// Run by SensorSubMenuTappedCommand with the tapped item as its parameter.
		/// </summary>
		private void SensorSubMenuTappedCommandExecute(SensorMenu menuItem)
		{
			try
			{
				// Menu items are told by their icon, which SensorDetailsSubMenuItems sets and no
				// language changes; the two threshold items share one, and only "Threshold Alarm"
				// has an untranslated title. An icon with no case does nothing. A null item throws
				// here, and the error is shown through RaiseException.
				switch (menuItem.Icon)
				{
					case "icon_alert_bell_dark_blue":
						NavigateToSensorMenuItemPage("AlertsListPage");
						break;
					case "icon_suggested_maintenance_dark_blue":
						ShowSnackBarMessage();
						break;
					case "icon_plus_dark_blue":
						NavigateToSensorMenuItemPage("AddNewMaintenancePage");
						break;
					case "icon_maintenance_dark_blue":
						NavigateToSensorMenuItemPage("AllMaintenanceListPage");
						break;
					case "icon_reminder_clock_dark_blue":
						NavigateToSensorMenuItemPage("AddNewReminderPage");
						break;
					case "icon_reminders_dark_blue":
						NavigateToSensorMenuItemPage("RemindersListPage");
						break;
					case "icon_threshold_dark_blue":
						NavigateToSensorMenuItemPage(menuItem.Title == "Threshold Alarm" ? "ActivePastAlarmTabbedPage" : "ThresholdAlarmsListPage");
						break;
				}
			}
			catch (Exception ex)
			{
				RaiseException(ex.Message);
			}

		}

		/// <summary>
		/// Relative navigation: the page name is pushed onto the current stack. Being async void,
		/// it returns to the caller at the await, so the caller's try covers only the start of the
		/// call.
		/// </summary>
		private async void NavigateToSensorMenuItemPage(string pageName)
		{
			await _navigationService.NavigateAsync(pageName);
		}

		private void ShowSnackBarMessage()
		{
			// Shows the translated feature-not-implemented text with a timer argument of 3, while
			// the command path further down passes 2.
			GlobalUtils.Instance.ShowSnackBarMessage(GlobalUtils.Instance.TranslateKeyText("Misc.FeatureNotImplementedText", LanguageResourceIds.DASHBOARDMODULE),timer:3);
		}

		private async void ExecuteNavigateToMenuLevelLogBookCommand()
		{
			// The leading slash makes Prism navigate absolutely. It rebuilds the stack as
			// master-detail page, then navigation page, then the log-book page, instead of pushing
			// onto the current stack.
			await _navigationService.NavigateAsync("/BralaRaMasterDetailPage/NavigationPage/LogbookCollectionViewPage");
		}

		public async void BindLastMaintanceDate()
		{
			try
			{
				// The loader is started before any awaited work and stopped in finally. It is
				// hidden again on success, on an API error and on a missing live value.
				LoaderPageHandler.Instance.StartLoader();

				// If no live value is stored, this line throws; the catch shows the message and
				// LastMaintenanceDate keeps its previous value.
				string iotId = StorageContainer.Instance.newliveValue.SensorEquipmentIotId;
				MaintenanceResponse response = await Services.APIController.Instance.GetLastMaintenanceDataAsync(iotId);
				if (response?.Data != null)
				{
					// A timestamp whose date equals DateTime.MinValue is shown the same way as a
					// null response or one without data, with the translated no-maintenance text.
					if (response.Data.LogTimestamp.Date == DateTime.MinValue)
					{
						LastMaintenanceDate = GlobalUtils.Instance.TranslateKeyText("Misc.NoLastMaintenance", LanguageResourceIds.DASHBOARDMODULE);
					}
					else
					{
						// Converted to local time, then formatted as two-digit day, abbreviated
						// month name and four-digit year; the month name follows the current
						// culture.
						LastMaintenanceDate = response.Data.LogTimestamp.ToLocalTime().ToString("dd-MMM-yyyy");
					}
				}
				else
				{
					LastMaintenanceDate = GlobalUtils.Instance.TranslateKeyText("Misc.NoLastMaintenance", LanguageResourceIds.DASHBOARDMODULE);
				}
			}
			catch (Exception ex)
			{
				RaiseException(ex.Message);
			}
			finally
			{
				LoaderPageHandler.Instance.StopLoader();
			}
		}

		private void BindLiveDataValues()
		{
			// Every field below comes from the live value stored in StorageContainer. When none is
			// stored, all these properties keep their previous values, which are null on first
			// load.
			LiveDashboardUIBindingModel LiveValue = StorageContainer.Instance.newliveValue;
			if (LiveValue != null)
			{
				// Fixed English text, unlike the translated texts used elsewhere in this class.
				PageTitle = "Alerts And Suggested Maintenance";
				FacilityName = StorageContainer.Instance.selectedPlantName;

				// The check is on the stored selected name, but the name shown comes from the live
				// value. When no name is selected, the serial number is shown instead.
				if (!string.IsNullOrEmpty(StorageContainer.Instance.selectedSensorName))
				{
					SensorName = LiveValue.SensorName;
				}
				else
				{
					SensorName = LiveValue.SensorSerialNumber;
				}

				ParameterName = LiveValue.ParameterName;
				// SensorNumber takes the serial id, while SensorSerialNumber takes the serial
				// number; they are separate fields of the live value.
				SensorNumber = LiveValue.SensorSerialId;
				SensorSerialNumber = LiveValue.SensorSerialNumber;
				ControllerName = LiveValue.ControllerName;
				MainValue = LiveValue.MainValue;
				MainValueUoM = LiveValue.MainValueUoM;
				SubValue = LiveValue.SubValue;
				SubValueUoM = LiveValue.SubValueUoM;
			}
		}

		private void ExecuteShowSnackbarCommand()
		{
			// Same translated text as ShowSnackBarMessage, with a timer argument of 2.
			GlobalUtils.Instance.ShowSnackBarMessage(GlobalUtils.Instance.TranslateKeyText("Misc.FeatureNotImplementedText", LanguageResourceIds.DASHBOARDMODULE), timer: 2);
		}

		/// <summary>
		/// Both overrides only defer to VMBase, whose versions are empty; all data here is loaded
		/// in the constructor, not on navigation.
		/// </summary>
		public override void OnNavigatedFrom(INavigationParameters parameters)
		{
			base.OnNavigatedFrom(parameters);
		}

		public override void OnNavigatedTo(INavigationParameters parameters)
		{
			base.OnNavigatedTo(parameters);
		}
	}
}
