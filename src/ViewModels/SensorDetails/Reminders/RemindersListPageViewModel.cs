/*
 * Lists the reminders of the selected sensor and lets the user switch each one on or off, pull to
 * refresh, or open one in RemindersDetailPage. Every navigation to the page, including the return
 * from the detail page, calls GetAllRemindersOfSensor. That method reads the reminders for
 * newliveValue's SensorEquipmentIotId, adds each reminder's translated interval and replaces
 * ReminderList as a whole. The tapped reminder is handed over through StorageContainer.tempValue
 * rather than a navigation parameter. GetIntervalToShow is public and static so the detail page
 * formats intervals the same way.
 */
using BralaRa.Common.Core;
using BralaRa.Common.SharedResources;
using BralaRa.Common.Utilities;
using BralaRa.Model;
using BralaRa.Services;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace BralaRa.ViewModels.SensorDetails.Reminders
{
    /// <summary>
    /// The customized reminders of the selected sensor, each with its on/off switch.
    /// </summary>
    public class RemindersListPageViewModel : VMBase
    {
        #region ---Private fields for this class
        private readonly INavigationService _navigationService;
        ObservableCollection<Reminder> _reminderList;
        private string _sensorName;
        private string _facilityName;
        private string _pageTitle;
        private bool _isRefreshing;
        #endregion
        #region -------------Put public properties here ------------
        /// <summary>
        /// Bound to the tap on a list item; the tapped Reminder arrives as the command parameter.
        /// </summary>
        public DelegateCommand<Reminder> ReminderTappedCommand { get; }

        public ObservableCollection<Reminder> ReminderList
        {
            get
            {
                return _reminderList;
            }
            set
            {
                if (_reminderList != value)
                {
                    _reminderList = value;
                    RaisePropertyChanged(nameof(ReminderList));
                }
            }
        }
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
        /// Bound to the pull-to-refresh indicator. Unlike the other setters, it raises the change
        /// on every set, even when the value is the same.
        /// </summary>
        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set
            {
                _isRefreshing = value;
                RaisePropertyChanged(nameof(IsRefreshing));
            }
        }

        ICommand _refreshCommand;
        public ICommand RefreshCommand => _refreshCommand ?? (_refreshCommand = new Command(() =>
        {
            ExecuteRefreshCommand();
        }));
        #endregion
        #region --Constructor
        public RemindersListPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;
            ReminderTappedCommand = new DelegateCommand<Reminder>(OnReminderTappedCommandExecute);
            // Only the header is filled here; the list itself loads in OnNavigatedTo.
            BindNavigationBarItems();
        }
        #endregion
        #region --Navigation
        /// <summary>
        /// Loads the list on the way in and again on the way back from the detail page, so a
        /// reminder switched, edited or deleted there shows its new state here.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            await GetAllRemindersOfSensor();
        }
        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            LoaderPageHandler.Instance.StopLoader();
        }
        #endregion

        /// <summary>
        /// The detail page reads the tapped reminder from StorageContainer.tempValue.
        /// </summary>
        private void OnReminderTappedCommandExecute(Reminder selectedReminder)
        {
            if (selectedReminder == null)
                return;
            // Must be set before navigation, because the detail page's constructor reads it. The
            // navigation task is not awaited.
            StorageContainer.Instance.tempValue = selectedReminder;
            _navigationService.NavigateAsync("RemindersDetailPage");
        }

        private void BindNavigationBarItems()
        {
            PageTitle = GlobalUtils.Instance.TranslateKeyText("sensorSubModule.pageTitle.ViewCustomizedReminders", GlobalVariables.LanguageResourceIds.SENSORSUBMODULE);
            FacilityName = StorageContainer.Instance.selectedPlantName;
            string sensorName = StorageContainer.Instance.selectedSensorName;
            SensorName = !String.IsNullOrEmpty(sensorName) ? sensorName : StorageContainer.Instance.selectedSensorSerialNumber;
        }

        /// <summary>
        /// Reads the reminders of the selected sensor. On failure the list stays as it was and the
        /// error alert is shown.
        /// </summary>
        private async Task GetAllRemindersOfSensor()
        {
            try
            {
                LoaderPageHandler.Instance.StartLoader(GlobalUtils.Instance.TranslateKeyText("Misc.Loader.LoadingText", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
                // If newliveValue is null this line throws, the catch reports it, and the list
                // keeps its old content.
                var reminders = await APIController.Instance.GetAllRemindersForSensorAsync(StorageContainer.Instance.newliveValue.SensorEquipmentIotId);
                if (reminders != null)
                {
                    foreach (Reminder reminder in reminders)
                    {
                        // Filled before binding so each cell shows the translated text, not the
                        // backend token.
                        reminder.ReminderIntervalToShow = GetIntervalToShow(reminder.Interval);
                    }
                    // A new collection replaces the old one, so the setter raises the change and
                    // the view rebinds every cell.
                    ReminderList = new ObservableCollection<Reminder>(reminders);
                }
                else
                {
                    // Stopped before the alert is awaited; the finally block stops it again.
                    LoaderPageHandler.Instance.StopLoader();
                    await DisplayAlert(GlobalUtils.Instance.TranslateKeyText("Misc.Error", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), GlobalUtils.Instance.TranslateKeyText("Misc.SomethingWentWrong", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), GlobalUtils.Instance.TranslateKeyText("Misc.Ok", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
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

        private async void ExecuteRefreshCommand()
        {
            // GetAllRemindersOfSensor catches its own exceptions, so IsRefreshing always returns
            // to false after the await.
            IsRefreshing = true;
            await GetAllRemindersOfSensor();
            IsRefreshing = false;
        }

        /// <summary>
        /// Called by ReminderListCellView when the switch of a reminder is tapped. The cell's
        /// switch redraws only when the list is rebound, so the list is read again afterwards.
        /// </summary>
        public async void ExecuteSwitchToggleCommand(Reminder reminder)
        {
            try
            {
                LoaderPageHandler.Instance.StartLoader(GlobalUtils.Instance.TranslateKeyText("sensorSubModule.ReminderDetails.ReminderStateChange", GlobalVariables.LanguageResourceIds.SENSORSUBMODULE));
                // The state sent is the one before the tap, as on the detail page.
                if (await APIController.Instance.ToggleReminderStatus(reminder.ReminderId, reminder.IsActive))
                {
                    reminder.IsActive = !reminder.IsActive;
                    // The reload starts and stops its own loader, and the finally block here stops
                    // it once more.
                    await GetAllRemindersOfSensor();
                }
                else
                {
                    LoaderPageHandler.Instance.StopLoader();
                    await DisplayAlert(GlobalUtils.Instance.TranslateKeyText("Misc.Error", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), GlobalUtils.Instance.TranslateKeyText("Misc.SomethingWentWrong", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE), GlobalUtils.Instance.TranslateKeyText("Misc.Ok", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE));
                }
            }
            catch (Exception ex)
            {
                // A null reminder ends up here as an exception from the property access.
                RaiseException(ex.Message);
            }
            finally
            {
                LoaderPageHandler.Instance.StopLoader();
            }
        }

        /// <summary>
        /// The translated text of a backend interval token (the tokens AddNewReminderPage sends),
        /// e.g. "FORTNIGHTLY" gives "Bi-weekly"; an unknown token is shown as it is.
        /// </summary>
        public static string GetIntervalToShow(string interval)
        {
            string key;
            // For example, "MONTHLY" picks the key "Monthly" and translates
            // "sensorSubModule.Reminder.Occurence.Monthly". Matching is case-sensitive, so
            // "monthly" falls to the default and is shown untranslated. A null interval matches no
            // case and comes back as null.
            switch (interval)
            {
                case "ONE_TIME_EVENT": key = "OneTimeEvent"; break;
                case "DAILY": key = "Daily"; break;
                case "WEEKLY": key = "Weekly"; break;
                case "FORTNIGHTLY": key = "Bi-Weekly"; break;
                case "MONTHLY": key = "Monthly"; break;
                case "QUATERLY": key = "Quarterly"; break;
                case "YEARLY": key = "Yearly"; break;
                default: return interval;
            }
            return GlobalUtils.Instance.TranslateKeyText("sensorSubModule.Reminder.Occurence." + key, GlobalVariables.LanguageResourceIds.SENSORSUBMODULE);
        }
    }
}
