/*
 * Models the notification-preference response: an envelope with status code, message and error
 * code around NotificationData. NotificationData holds an overall status flag and a list of
 * per-level Notification entries, each with push, SMS and email flags.
 */
using Newtonsoft.Json;
using System.Collections.ObjectModel;

namespace BralaRa.Model
{
    public class NotificationPreferenceResponse
    {
        [JsonProperty("httpStatusCode")]
        public long HttpStatusCode { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("data")]
        public NotificationData? Data { get; set; }

        [JsonProperty("appErrorCode")]
        public string AppErrorCode { get; set; }
    }

    public class NotificationData
    {
        [JsonProperty("notificationsStatus")]
        public bool NotificationsStatus { get; set; }

        [JsonProperty("notifications")]
        public ObservableCollection<Notification>? Notifications { get; set; }
    }

    public class Notification
    {
        /// <summary>
        /// The C# name differs from the JSON key notifyLevel, and this attribute keeps them bound.
        /// </summary>
        [JsonProperty("notifyLevel")]
        public string NotifyLevelTitle { get; set; }

        [JsonProperty("push")]
        public bool Push { get; set; }

        [JsonProperty("sms")]
        public bool Sms { get; set; }

        [JsonProperty("email")]
        public bool Email { get; set; }
    }

}
