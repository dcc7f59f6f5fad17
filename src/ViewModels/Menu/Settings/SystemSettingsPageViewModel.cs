/*
 * Supplies a settings page with a fixed list of four SystemSetting entries, each carrying only a
 * title. The constructor builds the list, and RefreshCommand rebuilds it through
 * ExecuteRefreshCommand. Each rebuild replaces the whole collection and raises a change
 * notification. Navigation hooks defer to the base class.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using BralaRa.Model;
using Prism.Navigation;
using Xamarin.Forms;

namespace BralaRa.ViewModels.Menu.Settings
{
    public class SystemSettingsPageViewModel : VMBase
    {
        INavigationService _navigationService;

        #region Collection

        private ObservableCollection<SystemSetting> _getallSystemSettinglist;

        /// <summary>
        /// The setter swaps in a new collection instance and raises a change notification, so bound
        /// views rebind to it.
        /// </summary>
        public ObservableCollection<SystemSetting> GetAllSystemSettinglist
        {
            get { return _getallSystemSettinglist; }
            set
            {
                _getallSystemSettinglist = value;
                RaisePropertyChanged(nameof(GetAllSystemSettinglist));
            }
        }

        #endregion

        private bool _isRefreshing = false;

        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set
            {
                _isRefreshing = value;
                RaisePropertyChanged("IsRefreshing");
            }
        }

        private ICommand _refreshCommand;

        /// <summary>
        /// The command is created on first read and cached in _refreshCommand, so later reads
        /// return the same instance.
        /// </summary>
        public ICommand RefreshCommand => _refreshCommand ?? (_refreshCommand = new Command(() =>
        {
            ExecuteRefreshCommand();
        }));

        public SystemSettingsPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            _navigationService = navigationService;
            GetSystemSettingData();
        }

        void GetSystemSettingData()
        {
            // Each call discards the old list and builds four new entries with identical titles,
            // so repeated refreshes give the same content.
            GetAllSystemSettinglist = new ObservableCollection<SystemSetting>
            {
                new SystemSetting
                {
                    title = "IQSN_Network1",
                },
                new SystemSetting
                {
                    title = "IQSN_Network2",
                },
                new SystemSetting
                {
                    title = "IQSN_Network3",
                },
                new SystemSetting
                {
                    title = "IQSN_Network4",
                }
            };
        }

        private void ExecuteRefreshCommand()
        {
            // The rebuild is synchronous, so IsRefreshing is true only while GetSystemSettingData
            // runs.
            IsRefreshing = true;
            GetSystemSettingData();
            IsRefreshing = false;
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
        }
    }
}
