/*
 * Json.NET shapes for a reply listing alerts for a facility. FacilityLevelAlertsResponse wraps
 * status, message and error code around an observable list of FacilityLevelEachAlert. Each item
 * has the same JSON fields as EachAlert but is a separate type, so the two cannot be assigned to
 * each other.
 */
using System;
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace BralaRa.Model
{
    public class FacilityLevelAlertsResponse
    {
        [JsonProperty("httpStatusCode")]
        public long HttpStatusCode { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("data")]
        public ObservableCollection<FacilityLevelEachAlert> Data { get; set; }

        [JsonProperty("appErrorCode")]
        public object AppErrorCode { get; set; }
    }

    /// <summary>
    /// A change to the alert JSON fields needs the same edit here and in EachAlert.
    /// </summary>
    public class FacilityLevelEachAlert
    {
        [JsonProperty("logbookId")]
        public long LogbookId { get; set; }

        [JsonProperty("controllerName")]
        public string ControllerName { get; set; }

        [JsonProperty("processName")]
        public string ProcessName { get; set; }

        [JsonProperty("sensorId")]
        public string SensorId { get; set; }

        [JsonProperty("equipmentModel")]
        public string EquipmentModel { get; set; }

        [JsonProperty("typeCode")]
        public string TypeCode { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("epochTime")]
        public long EpochTime { get; set; }

        [JsonProperty("errorCode")]
        public string ErrorCode { get; set; }

        [JsonProperty("priority")]
        public string Priority { get; set; }

        [JsonProperty("serialNumber")]
        public string SerialNumber { get; set; }

    }
}
