/*
 * Json.NET shapes for a reply listing logbook entries for a facility. FacilityLogbookResponse
 * wraps status, message and error code around an observable list of EachLogbook. Each entry has
 * the same field set as the alert types, each mapped from its camel-case JSON name.
 */
using System;
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace BralaRa.Model
{
    public class FacilityLogbookResponse
    {
        [JsonProperty("httpStatusCode")]
        public long HttpStatusCode { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("data")]
        public ObservableCollection<EachLogbook> Data { get; set; }

        [JsonProperty("appErrorCode")]
        public object AppErrorCode { get; set; }
    }

    public class EachLogbook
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
