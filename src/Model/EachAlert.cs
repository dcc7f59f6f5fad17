/*
 * One logbook-based alert as sent by the service, read by Json.NET from camel-case field names.
 * Codes, type and priority stay as strings, and the time stays a raw number, so no conversion
 * happens while reading.
 */
using System;
using Newtonsoft.Json;

namespace BralaRa.Model
{
    public class EachAlert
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
