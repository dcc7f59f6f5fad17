using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BralaRa.Common.Core;
using BralaRa.Model;
using BralaRa.Services.API_RequestProvider;
using Xamarin.Essentials;

namespace BralaRa.Services
{
    /// <summary>
    /// Every call the app makes to the cloud API (AppURLs.BASEURL). Each method unwraps the
    /// envelope {httpStatusCode, message, data, appErrorCode} and, on any failure (no network,
    /// a non-success status, a bad body), returns the value its callers treat as "nothing":
    /// false, null, or an empty list where the callers cannot take null. Nothing here throws but
    /// DownloadAndSave.
    /// Times in queries are epoch milliseconds.
    /// </summary>
    public class APIController
    {
        private static readonly Lazy<APIController> LazyInstance = new Lazy<APIController>(() => new APIController());

        public static APIController Instance => LazyInstance.Value;

        private readonly RequestProvider _requestProvider;

        public APIController() : this(new RequestProvider())
        {
        }

        public APIController(RequestProvider requestProvider)
        {
            _requestProvider = requestProvider;
        }

        #region Start and account

        /// <summary>Revisions of the language files on the server, per language and module. No sign-in needed.</summary>
        public Task<AppAssetsVersion> GetAssetsRevision() =>
            TryAsync(() => _requestProvider.GetAsync<AppAssetsVersion>(Url("api/assets/revisions"), string.Empty), null);

        /// <summary>
        /// Downloads one language file (e.g. "logbookdata.json") and writes it to localPath. No sign-in
        /// needed. On failure the local file is left as it was and the error is passed on, so that the
        /// caller does not take the module's revision as current.
        /// </summary>
        public async Task DownloadAndSave(string language, string jsonFileName, string localPath)
        {
            try
            {
                var bytes = await _requestProvider.GetBytesAsync(Url($"api/assets/languages/{Esc(language)}/{Esc(jsonFileName)}"), string.Empty);
                var directory = Path.GetDirectoryName(localPath);
                if (!string.IsNullOrEmpty(directory))
                    Directory.CreateDirectory(directory);
                File.WriteAllBytes(localPath, bytes);
            }
            catch (Exception ex)
            {
                Log(ex);
                throw;
            }
        }

        /// <summary>True when the signed-in user's customer is active. Runs before the customer id is stored.</summary>
        public async Task<bool> VerifyIsCustomerActive()
        {
            var response = await AuthGetAsync<CustomerResponse>("api/customers/me");
            return response?.Data?.IsActive ?? false;
        }

        /// <summary>Looks the customer up and stores its id as "XCloudCustomerId"; false when it is not the user's customer.</summary>
        public async Task<bool> SaveCustomerIdToSecureStorageAsync(string customerId)
        {
            if (string.IsNullOrEmpty(customerId))
                return false;
            var response = await AuthGetAsync<CustomerResponse>($"api/customers/{Esc(customerId)}");
            if (string.IsNullOrEmpty(response?.Data?.CustomerId))
                return false;
            try
            {
                await SecureStorage.SetAsync("XCloudCustomerId", response.Data.CustomerId);
                return true;
            }
            catch (Exception ex)
            {
                Log(ex);
                return false;
            }
        }

        /// <summary>Registers the device's push token for the user.</summary>
        public async Task<bool> DeviceMappingAsync(DeviceMapping deviceMapping)
        {
            var response = await AuthSendAsync<DeviceMapping, DeviceMappingResponse>("POST", "api/devices/mappings", deviceMapping);
            return response?.Data != null;
        }

        #endregion

        #region Dashboard

        /// <summary>The plants of the stored customer ("XCloudCustomerId", else the signed-in user's); null on failure.</summary>
        public async Task<List<Plant>> GetPlantListforCustomer()
        {
            var customerId = await GetStoredAsync("XCloudCustomerId");
            var response = await AuthGetAsync<PlantListResponse>($"api/customers/{Esc(string.IsNullOrEmpty(customerId) ? "me" : customerId)}/plants");
            return response == null ? null : (response.Data ?? new Plant[0]).ToList();
        }

        /// <summary>Gateways, controllers and sensors of a plant with their live values; null on failure.</summary>
        public async Task<ObservableCollection<XGateWay>> GetPlantLiveDataAsync(string plantId)
        {
            if (string.IsNullOrEmpty(plantId))
                return null;
            var response = await AuthGetAsync<LiveDataResponse>($"api/plants/{Esc(plantId)}/livedata");
            return response?.XGateWays;
        }

        #endregion

        #region Plant level (side menu)

        /// <summary>All alerts of the plant, newest first; null on failure.</summary>
        public async Task<List<FacilityLevelEachAlert>> GetAllAlertsMenuPageAsync(string plantId)
        {
            var response = await AuthGetAsync<FacilityLevelAlertsResponse>($"api/plants/{Esc(plantId)}/alerts");
            return response == null ? null : (response.Data ?? new ObservableCollection<FacilityLevelEachAlert>()).ToList();
        }

        /// <summary>All maintenance logs of the plant; null on failure.</summary>
        public async Task<ObservableCollection<EachFacilityLevelMaintenance>> GetAllFacilityLevelMaintenanceAsync(string plantId)
        {
            var response = await AuthGetAsync<AllFacilityLevelMaintenanceResponse>($"api/plants/{Esc(plantId)}/maintenance");
            return response == null ? null : response.Data ?? new ObservableCollection<EachFacilityLevelMaintenance>();
        }

        /// <summary>
        /// Plant logbook entries with start &lt;= epochTime &lt; end (epoch ms as decimal strings), newest
        /// first. Empty (never null) on failure, because every caller wraps the result in a new List.
        /// </summary>
        public async Task<ObservableCollection<EachLogbook>> GetAllFaclitiyLogBookAsync(string plantId, string startTime, string endTime)
        {
            var response = await AuthGetAsync<FacilityLogbookResponse>(
                $"api/plants/{Esc(plantId)}/logbook?start={Esc(startTime)}&end={Esc(endTime)}");
            return response?.Data ?? new ObservableCollection<EachLogbook>();
        }

        #endregion

        #region One sensor

        /// <summary>The sensor's logbook entries of the window, as GetAllFaclitiyLogBookAsync; empty on failure.</summary>
        public async Task<ObservableCollection<EachLogbook>> GetAllSensorLevelLogBookAsync(string plantId, string equipmentIotId, string startTime, string endTime)
        {
            var response = await AuthGetAsync<FacilityLogbookResponse>(
                $"api/plants/{Esc(plantId)}/sensors/{Esc(equipmentIotId)}/logbook?start={Esc(startTime)}&end={Esc(endTime)}");
            return response?.Data ?? new ObservableCollection<EachLogbook>();
        }

        /// <summary>
        /// The envelope of the sensor's latest maintenance log. A sensor without one comes back with a
        /// Data whose LogTimestamp is default (the callers show "no last maintenance"); null on failure.
        /// </summary>
        public Task<MaintenanceResponse> GetLastMaintenanceDataAsync(string equipmentIotId) =>
            AuthGetAsync<MaintenanceResponse>($"api/sensors/{Esc(equipmentIotId)}/maintenance/last");

        /// <summary>Name, model, serial, software, measuring mode and ranges of the sensor; null on failure.</summary>
        public async Task<SensorData> GetSensorSettingsDataAsync(string equipmentIotId)
        {
            var response = await AuthGetAsync<SensorResponse>($"api/sensors/{Esc(equipmentIotId)}/settings");
            return response?.Data;
        }

        /// <summary>When the equipment was installed; null on failure.</summary>
        public async Task<SensorCreationDate> GetEquipmentCreationDate(string equipmentId, string userId)
        {
            var response = await AuthGetAsync<SensorCreationDateResponseModel>(
                $"api/equipment/{Esc(equipmentId)}/creation-date?userId={Esc(userId)}");
            return response?.Data;
        }

        /// <summary>Every sensor of the plant with its main and sub parameter names; null on failure.</summary>
        public async Task<ObservableCollection<SensorListResponseModel.EachSensorModel>> GetAllComparableSensorsListForSelectedPlant(string plantId)
        {
            var response = await AuthGetAsync<SensorListResponseModel>($"api/plants/{Esc(plantId)}/sensors");
            return response == null ? null : response.Data ?? new ObservableCollection<SensorListResponseModel.EachSensorModel>();
        }

        /// <summary>
        /// Readings of [start, end] (epoch ms) at the interval's spacing (DAY, WEEK, FORTNIGHT, MONTH,
        /// UNKNOWN): headers [time, "main unit", "sub unit" or null], rows [epoch ms, main, sub]. Null on failure.
        /// </summary>
        public async Task<GraphViewDataModel> GetGraphViewSingleSensorDataAsync(string plantId, string interval, string sensorModelName,
            string equipmentIotId, long startEpochMs, long endEpochMs)
        {
            var response = await AuthGetAsync<HistoricalDataGraphViewModel>(
                $"api/plants/{Esc(plantId)}/sensors/{Esc(equipmentIotId)}/history/graph?interval={Esc(interval)}&model={Esc(sensorModelName)}&start={startEpochMs}&end={endEpochMs}");
            return response?.Data;
        }

        /// <summary>Readings of [start, end] (epoch ms) for the table, same shape as the graph. Null on failure.</summary>
        public async Task<TableViewDataModel> GetTableViewSingleSensorDataAsync(string plantId, string sensorModelName, string equipmentIotId,
            long startEpochMs, long endEpochMs)
        {
            var response = await AuthGetAsync<HistoricalDataTableViewModel>(
                $"api/plants/{Esc(plantId)}/sensors/{Esc(equipmentIotId)}/history/table?model={Esc(sensorModelName)}&start={startEpochMs}&end={endEpochMs}");
            return response?.Data;
        }

        /// <summary>The sensor's alerts, newest first; null on failure.</summary>
        public async Task<List<EachAlert>> GetAllSensorAlertsAsync(string plantId, string equipmentIotId)
        {
            var response = await AuthGetAsync<ApiResponse<List<EachAlert>>>($"api/plants/{Esc(plantId)}/sensors/{Esc(equipmentIotId)}/alerts");
            return response == null ? null : response.Data ?? new List<EachAlert>();
        }

        #endregion

        #region Maintenance

        /// <summary>The sensor's maintenance history, newest first; null on failure.</summary>
        public async Task<ObservableCollection<Maintenance>> GetAllMaintenanceForSensorAsync(string equipmentIotId)
        {
            var response = await AuthGetAsync<GetAllMaintenanceResponse>($"api/sensors/{Esc(equipmentIotId)}/maintenance");
            return response == null ? null : response.data ?? new ObservableCollection<Maintenance>();
        }

        /// <summary>Stores a maintenance log for maintenance.EquipmentIotId.</summary>
        public async Task<bool> CreateNewMaintenanceAsync(Maintenance maintenance)
        {
            if (maintenance == null)
                return false;
            var response = await AuthSendAsync<Maintenance, MaintenanceResponse>("POST", $"api/sensors/{Esc(maintenance.EquipmentIotId)}/maintenance", maintenance);
            return response?.Data != null;
        }

        /// <summary>Resource keys (suggestedmaintenancemodule) of the maintenance suggested for the sensor; null on failure.</summary>
        public async Task<string[]> GetSuggestedMaintenanceAsync(string equipmentIotId)
        {
            var response = await AuthGetAsync<SuggestedMaintenanceResponse>($"api/sensors/{Esc(equipmentIotId)}/maintenance/suggestions");
            return response == null ? null : response.Data?.SuggestedMaintenanceList ?? new string[0];
        }

        #endregion

        #region Reminders

        /// <summary>The sensor's reminders; null on failure.</summary>
        public async Task<List<Reminder>> GetAllRemindersForSensorAsync(string equipmentIotId)
        {
            var response = await AuthGetAsync<ReminderResponse>($"api/sensors/{Esc(equipmentIotId)}/reminders");
            return response == null ? null : response.Data ?? new List<Reminder>();
        }

        public async Task<bool> CreateNewReminderAsync(Reminder reminder)
        {
            if (reminder == null)
                return false;
            var response = await AuthSendAsync<Reminder, ApiResponse<Reminder>>("POST", "api/reminders", reminder);
            return response?.Data != null;
        }

        public async Task<bool> UpdateReminderDetailsAsync(Reminder reminder)
        {
            if (reminder == null)
                return false;
            var response = await AuthSendAsync<Reminder, ApiResponse<Reminder>>("PUT", $"api/reminders/{reminder.ReminderId}", reminder);
            return response?.Data != null;
        }

        /// <summary>Switches the reminder: isActive is its state now, the server stores the opposite.</summary>
        public async Task<bool> ToggleReminderStatus(int reminderId, bool isActive)
        {
            var token = await RequestProvider.GetAccessTokenAsync();
            var response = await TryAsync(() => _requestProvider.PatchAsync<ReminderToggleResponse>(
                Url($"api/reminders/{reminderId}/status"), new { isActive = !isActive }, token), null);
            return response != null;
        }

        public Task<bool> DeleteReminder(string reminderId) =>
            AuthDeleteAsync(string.IsNullOrEmpty(reminderId) ? null : $"api/reminders/{Esc(reminderId)}");

        #endregion

        #region Lab values

        /// <summary>The sensor's lab values, newest first; null on failure.</summary>
        public async Task<List<EachLabValue>> GetAllLabValuesAsync(string equipmentIotId)
        {
            var response = await AuthGetAsync<LabValueResponse>($"api/sensors/{Esc(equipmentIotId)}/labvalues");
            return response == null ? null : response.Data ?? new List<EachLabValue>();
        }

        /// <summary>Stores a lab value of labValue.EquipmentIotId for the user (the "sub" without "auth0|").</summary>
        public async Task<bool> CreateLabValueAsync(EachLabValue labValue, string userId)
        {
            if (labValue == null || string.IsNullOrEmpty(userId))
                return false;
            var response = await AuthSendAsync<EachLabValue, LabValueResponse>("POST", $"api/users/{Esc(userId)}/labvalues", labValue);
            return response?.Data != null && response.Data.Count > 0;
        }

        public Task<bool> DeleteLabValueAsync(string labValueId) =>
            AuthDeleteAsync(string.IsNullOrEmpty(labValueId) ? null : $"api/labvalues/{Esc(labValueId)}");

        #endregion

        #region Threshold alarms

        /// <summary>The threshold alarms defined on the sensor; null on failure.</summary>
        public async Task<List<ThresholdAlarm>> GetAllThresholdAlarmsAsync(string equipmentIotId)
        {
            var response = await AuthGetAsync<ApiResponse<List<ThresholdAlarm>>>($"api/sensors/{Esc(equipmentIotId)}/thresholds");
            return response == null ? null : response.Data ?? new List<ThresholdAlarm>();
        }

        /// <summary>Stores a new threshold alarm on alarm.EquipmentIotId.</summary>
        public async Task<bool> CreateThresholdAlarmAsync(ThresholdAlarm alarm)
        {
            if (alarm == null)
                return false;
            var response = await AuthSendAsync<ThresholdAlarm, ApiResponse<ThresholdAlarm>>("POST", $"api/sensors/{Esc(alarm.EquipmentIotId)}/thresholds", alarm);
            return response?.Data != null;
        }

        /// <summary>Replaces the threshold alarm alarm.ThresholdAlarmId with the one given.</summary>
        public async Task<bool> UpdateThresholdAlarmAsync(ThresholdAlarm alarm)
        {
            if (alarm == null)
                return false;
            var response = await AuthSendAsync<ThresholdAlarm, ApiResponse<ThresholdAlarm>>("PUT", $"api/thresholds/{alarm.ThresholdAlarmId}", alarm);
            return response?.Data != null;
        }

        public Task<bool> DeleteThresholdAlarmAsync(string thresholdAlarmId) =>
            AuthDeleteAsync(string.IsNullOrEmpty(thresholdAlarmId) ? null : $"api/thresholds/{Esc(thresholdAlarmId)}");

        #endregion

        #region Profile and settings

        /// <summary>The user's profile; null on failure.</summary>
        public async Task<UserProfileModel> GetProfileSettingsResponseAsync(string customerId, string userId)
        {
            var response = await AuthGetAsync<ApiResponse<UserProfileModel>>($"api/customers/{Esc(customerId)}/users/{Esc(userId)}/profile");
            return response?.Data;
        }

        /// <summary>Replaces the user's profile with the one given; true when saved.</summary>
        public async Task<bool> UpdateProfileSettingsAsync(string customerId, string userId, UserProfileModel profile)
        {
            if (profile == null)
                return false;
            var response = await AuthSendAsync<UserProfileModel, ApiResponse<UserProfileModel>>("PUT",
                $"api/customers/{Esc(customerId)}/users/{Esc(userId)}/profile", profile);
            return response?.Data != null;
        }

        /// <summary>Stores the user's notification preferences; true when saved.</summary>
        public async Task<bool> SetUserNotificationPreferenceAsync(NotificationData preference, string userId)
        {
            if (preference == null)
                return false;
            var response = await AuthSendAsync<NotificationData, NotificationPreferenceResponse>("PUT",
                $"api/users/{Esc(userId)}/notification-preferences", preference);
            return response?.Data != null;
        }

        #endregion

        #region Plumbing

        private static string Url(string relative) => AppURLs.BASEURL + relative;

        private static string Esc(string value) => Uri.EscapeDataString(value ?? string.Empty);

        private async Task<T> AuthGetAsync<T>(string relative) where T : class
        {
            var token = await RequestProvider.GetAccessTokenAsync();
            return await TryAsync(() => _requestProvider.GetAsync<T>(Url(relative), token), null);
        }

        private async Task<TResult> AuthSendAsync<TBody, TResult>(string method, string relative, TBody body) where TResult : class
        {
            var token = await RequestProvider.GetAccessTokenAsync();
            return await TryAsync(() => method == "PUT"
                ? _requestProvider.PutAsync<TBody, TResult>(Url(relative), body, token)
                : _requestProvider.PostAsync<TBody, TResult>(Url(relative), body, token), null);
        }

        private async Task<bool> AuthDeleteAsync(string relative)
        {
            if (relative == null)
                return false;
            try
            {
                var token = await RequestProvider.GetAccessTokenAsync();
                using (var response = await _requestProvider.DeleteWithResponseAsync(Url(relative), token))
                    return response.IsSuccessStatusCode;
            }
            catch (Exception ex)
            {
                Log(ex);
                return false;
            }
        }

        private static async Task<T> TryAsync<T>(Func<Task<T>> call, T fallback)
        {
            try
            {
                return await call();
            }
            catch (Exception ex)
            {
                Log(ex);
                return fallback;
            }
        }

        private static async Task<string> GetStoredAsync(string key)
        {
            try
            {
                return await SecureStorage.GetAsync(key);
            }
            catch (Exception ex)
            {
                Log(ex);
                return null;
            }
        }

        private static void Log(Exception ex) => System.Diagnostics.Debug.WriteLine("APIController: " + ex.Message);

        #endregion
    }
}
