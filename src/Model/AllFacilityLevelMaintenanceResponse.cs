/*
 * Json.NET shapes for a reply listing maintenance logs across a facility. The reply wraps status,
 * message and error code around an observable list of EachFacilityLevelMaintenance entries, each
 * read from the camel-case JSON names in its attributes.
 */
using System;
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace BralaRa.Model
{
    public class AllFacilityLevelMaintenanceResponse
    {
        [JsonProperty("httpStatusCode")]
        public long HttpStatusCode { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("data")]
        public ObservableCollection<EachFacilityLevelMaintenance> Data { get; set; }

        [JsonProperty("appErrorCode")]
        public object AppErrorCode { get; set; }
    }

    public class EachFacilityLevelMaintenance
    {
        [JsonProperty("maintenanceLogId")]
        public long MaintenanceLogId { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("equipmentIotId")]
        public long EquipmentIotId { get; set; }

        [JsonProperty("userId")]
        public string UserId { get; set; }

        /// <summary>
        /// DateTimeOffset keeps the offset sent with the timestamp instead of shifting it to local
        /// time.
        /// </summary>
        [JsonProperty("logTimestamp")]
        public DateTimeOffset LogTimestamp { get; set; }

        [JsonProperty("equipmentModel")]
        public string EquipmentModel { get; set; }

        [JsonProperty("equipmentName")]
        public string EquipmentName { get; set; }

        [JsonProperty("controllerName")]
        public string ControllerName { get; set; }

        [JsonProperty("updatedBy")]
        public string UpdatedBy { get; set; }

        [JsonProperty("updatedAt")]
        public DateTimeOffset UpdatedAt { get; set; }

        /// <summary>
        /// Has no JsonProperty attribute, so Json.NET matches it by its own name, ignoring case; it
        /// stays null when the reply lacks such a field.
        /// </summary>
        public string NetworkName { get; set; }
    }
}
