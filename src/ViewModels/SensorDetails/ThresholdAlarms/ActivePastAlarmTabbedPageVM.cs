/*
 * Holds the active and past threshold-alarm lists for a tabbed page, together with the
 * navigation-bar title, facility and sensor name. Both lists are filled with fixed entries whose
 * dates are computed from the current time, once in the constructor and again on each refresh. The
 * navigation-bar texts are read from StorageContainer only when the page is navigated to.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using BralaRa.Common.Utilities;
using BralaRa.Model;
using Prism.Navigation;
using Xamarin.Forms;

namespace BralaRa.ViewModels.SensorDetails.ThresholdAlarms
{
    public class ActivePastAlarmTabbedPageVM : VMBase
    {
		private ObservableCollection<ActiveAlarmModel> _activeAlarmList;
		public ObservableCollection<ActiveAlarmModel> ActiveAlarmList
		{
			get { return _activeAlarmList; }
			// Unlike the string properties, these setters raise a change on every assignment, even
			// when given the same collection.
			set {
				_activeAlarmList = value;
				RaisePropertyChanged(nameof(ActiveAlarmList));
			}
		}

		private ObservableCollection<PastAlarmModel> _pastAlarmList;
		public ObservableCollection<PastAlarmModel> PastAlarmList
		{
			get { return _pastAlarmList; }
			set {
				_pastAlarmList = value;
				RaisePropertyChanged(nameof(PastAlarmList));
			}
		}

		private bool _isRefreshing = false;

		public bool IsRefreshing
		{
			get { return _isRefreshing; }
			set {
				_isRefreshing = value;
				RaisePropertyChanged(nameof(IsRefreshing));
			}
		}

		private string _sensorName;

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

		private string _facilityName;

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

		private string _pageTitle;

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

		private ICommand _refreshCommand;
		public ICommand RefreshCommand => _refreshCommand ?? (_refreshCommand = new Command(() =>
		{
			ExecuteRefreshCommand();
		}));

		/// <summary>
		/// Calls the parameterless VMBase constructor, so NavigationService is null here. The lists
		/// exist before the page appears, while the navigation-bar texts wait for OnNavigatedTo.
		/// </summary>
		public ActivePastAlarmTabbedPageVM()
		{
			ActiveAlarmList = GetAllActiveAlarms();
			PastAlarmList = GetAllPastAlarms();
		}

		private ObservableCollection<ActiveAlarmModel> GetAllActiveAlarms()
		{
			return new ObservableCollection<ActiveAlarmModel>
			{
				 new ActiveAlarmModel
				 {
					 // Date is the current time when the list is built, formatted with a 12-hour
					 // clock and an AM/PM designator, so every refresh moves all three dates
					 // forward.
					 Title = "Alarm A02",
					 Description = "Basin1 Over Temp \n SO2 \n > 90 0F",
					 Date = DateTime.Now.ToString("dd-MMM-yyyy hh:mm tt"),
				 },
				new ActiveAlarmModel
				 {
					 Title = "Alarm A04",
					 Description = "Basin1 Over Temp",
					 Date = DateTime.Now.ToString("dd-MMM-yyyy hh:mm tt"),
				 },
				new ActiveAlarmModel
				 {
					 Title = "Alarm A05",
					 Description = "Basin1 Over Temp",
					 Date = DateTime.Now.ToString("dd-MMM-yyyy hh:mm tt"),
				 }
			};
		}

		private ObservableCollection<PastAlarmModel> GetAllPastAlarms()
		{
			ObservableCollection<PastAlarmModel> _lstPastAlarms = new ObservableCollection<PastAlarmModel>();

			#region " Sample Data"
			// Start and end are offsets from now. A01 runs from 24 hours ago to 12 hours ago. A03
			// runs from 72 to 48 hours ago, a 24-hour span. A06 runs from 144 to 58 hours ago, an
			// 86-hour span.
			_lstPastAlarms.Add(new PastAlarmModel
			{
				Title = "Alarm A01",
				Description = "Basin1 Over Temp \n SO2 \n > 90 0F",
				StartDate = DateTime.Now.AddDays(-1).ToString("dd-MMM-yyyy hh:mm tt"),
				EndDate = DateTime.Now.AddHours(-12).ToString("dd-MMM-yyyy hh:mm tt"),
			});
			_lstPastAlarms.Add(new PastAlarmModel
			{
				Title = "Alarm A03",
				Description = "Basin1 Over Temp \n SO2 \n > 90 0F",
				StartDate = DateTime.Now.AddDays(-3).ToString("dd-MMM-yyyy hh:mm tt"),
				EndDate = DateTime.Now.AddHours(-48).ToString("dd-MMM-yyyy hh:mm tt"),
			});
			_lstPastAlarms.Add(new PastAlarmModel
			{
				Title = "Alarm A06",
				Description = "Basin1 Over Temp \n SO2 \n > 90 0F",
				StartDate = DateTime.Now.AddDays(-6).ToString("dd-MMM-yyyy hh:mm tt"),
				EndDate = DateTime.Now.AddHours(-58).ToString("dd-MMM-yyyy hh:mm tt"),
			});
			#endregion

			return _lstPastAlarms;
		}

		private void ExecuteRefreshCommand()
		{
			// The whole refresh runs synchronously on the calling thread, so IsRefreshing is true
			// only while the two lists are rebuilt and always ends false.
			IsRefreshing = true;
			ActiveAlarmList = GetAllActiveAlarms();
			PastAlarmList = GetAllPastAlarms();
			IsRefreshing = false;
		}

		private void BindNavigationBarItems()
		{
			// Unlike the sub-menu page, the title here is translated.
			PageTitle = GlobalUtils.Instance.TranslateKeyText("sensorSubModule.pageTitle.ThresholdAlarm", Common.Core.GlobalVariables.LanguageResourceIds.SENSORSUBMODULE);

			FacilityName = Common.SharedResources.StorageContainer.Instance.selectedPlantName;

			string sensorName = Common.SharedResources.StorageContainer.Instance.selectedSensorName;
			// An empty or null selected name falls back to the stored serial number.
			if(!string.IsNullOrEmpty(sensorName))
			{
				SensorName = sensorName;
			}
			else
			{
				SensorName = Common.SharedResources.StorageContainer.Instance.selectedSensorSerialNumber;
			}
		}

		public override void OnNavigatedTo(INavigationParameters parameters)
		{
			base.OnNavigatedTo(parameters);

			// Runs after the base call, so the bar texts reflect the StorageContainer values
			// current at each navigation.
			BindNavigationBarItems();
		}
	}
}
