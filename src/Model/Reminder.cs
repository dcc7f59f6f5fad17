/*
 * Models reminders and the responses around them. ReminderResponse returns a List of Reminder
 * records, and ReminderToggleResponse returns a plain string as data. Intervals pairs an interval
 * name with the text to show for it.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

namespace BralaRa.Model
{
    public class Reminder
    {
        [JsonProperty("createdBy")]
        public string CreatedBy { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("interval")]
        public string Interval { get; set; }

        [JsonProperty("isActive")]
        public bool IsActive { get; set; }

        [JsonProperty("reminderId")]
        public int ReminderId { get; set; }

        [JsonProperty("startDateTime")]
        public DateTime StartDateTime { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("userId")]
        public string UserId { get; set; }

        [JsonProperty("equipmentIotId")]
        public string EquipmentIotId { get; set; }

        /// <summary>
        /// Has no JsonProperty, so Newtonsoft binds it by its own name, matched case-insensitively
        /// when reading.
        /// </summary>
        public string ReminderIntervalToShow { get; set; }
    }

    public class ReminderResponse
    {
        [JsonProperty("httpStatusCode")]
        public long HttpStatusCode { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("data")]
        public List<Reminder> Data { get; set; }

        [JsonProperty("appErrorCode")]
        public object AppErrorCode { get; set; }
    }

    public class ReminderToggleResponse
    {
        /// <summary>
        /// Lowercase names match the JSON keys directly, so no attributes are needed; the status
        /// code is an int here, unlike the long used by ReminderResponse.
        /// </summary>
        public int httpStatusCode { get; set; }
        public string message { get; set; }
        public string data { get; set; }
        public object appErrorCode { get; set; }
    }

    public class Intervals
    {
        public string IntervalName { get; set; }
        public string IntervalToShow { get; set; }
    }
}
