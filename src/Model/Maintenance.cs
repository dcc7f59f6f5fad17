/*
 * Json.NET shapes for maintenance logs. Maintenance is one log entry. GetAllMaintenanceResponse
 * carries a list with lowercase envelope names, and MaintenanceResponse carries a single entry
 * with attribute-mapped names.
 */
using System;
using Newtonsoft.Json;
using System.Collections.ObjectModel;

namespace BralaRa.Model
{
    public class Maintenance
    {
        [JsonProperty("maintenanceLogId")]
        public string MaintenanceLogId { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("equipmentIotId")]
        public string EquipmentIotId { get; set; }

        [JsonProperty("logTimestamp")]
        public DateTimeOffset LogTimestamp { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("updatedBy")]
        public string ServiceBy { get; set; }

        [JsonProperty("updatedAt")]
        public DateTimeOffset UpdatedAt { get; set; }

        [JsonProperty("userId")]
        public string UserId { get; set; }
    }

    public class GetAllMaintenanceResponse
    {
        /// <summary>
        /// Lowercase names with no attributes; Json.NET still matches the camel-case JSON keys
        /// because it ignores case.
        /// </summary>
        public int httpStatusCode { get; set; }
        public string message { get; set; }
        public ObservableCollection<Maintenance> data { get; set; }
        public object appErrorCode { get; set; }
    }

    public class MaintenanceResponse
    {
        [JsonProperty("httpStatusCode")]
        public long HttpStatusCode { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        /// <summary>
        /// A single entry, null when the reply has no data.
        /// </summary>
        [JsonProperty("data")]
        public Maintenance Data { get; set; }

        [JsonProperty("appErrorCode")]
        public object AppErrorCode { get; set; }
    }
}
