/*
 * Json.NET shapes for a reply listing lab measurements, each pairing a lab value with an actual
 * value and their units. Entries come as a plain list. One property, LabValueTitle, is not read
 * from any renamed JSON key.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BralaRa.Model
{
    public class LabValueResponse
    {
        [JsonProperty("httpStatusCode")]
        public long HttpStatusCode { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("data")]
        public List<EachLabValue> Data { get; set; }

        [JsonProperty("appErrorCode")]
        public object AppErrorCode { get; set; }
    }

    public class EachLabValue
    {
        [JsonProperty("labValueId")]
        public long LabValueId { get; set; }

        [JsonProperty("equipmentIotId")]
        public string EquipmentIotId { get; set; }

        [JsonProperty("labValue")]
        public double LabValue { get; set; }

        [JsonProperty("actualValue")]
        public double ActualValue { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("labValueUnit")]
        public string LabValueUnit { get; set; }

        [JsonProperty("actualValueUnit")]
        public string ActualValueUnit { get; set; }

        [JsonProperty("startDateTime")]
        public DateTime StartDateTime { get; set; }

        /// <summary>
        /// No JsonProperty attribute, so Json.NET only fills it from a field of the same name,
        /// ignoring case; otherwise it stays null until set in code.
        /// </summary>
        public string LabValueTitle { get; set; }
    }
}
