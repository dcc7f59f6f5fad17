/*
 * Models a response whose data gives one equipment id with its creation date.
 */
using System;
using Newtonsoft.Json;

namespace BralaRa.Model
{
    public class SensorCreationDateResponseModel
    { 
        [JsonProperty("httpStatusCode")]
        public int HttpStatusCode { get; set; }

        [JsonProperty("message")]
        public string? Message { get; set; }

        /// <summary>
        /// Left null if the data key is absent, despite the non-null annotation.
        /// </summary>
        [JsonProperty("data")]
        public SensorCreationDate Data { get; set; }

        [JsonProperty("appErrorCode")]
        public object AppErrorCode { get; set; }
    }

    public class SensorCreationDate
    {
        [JsonProperty("equipmentId")]
        public string EquipmentId { get; set; }

        /// <summary>
        /// A DateTime value type: an absent key leaves DateTime.MinValue.
        /// </summary>
        [JsonProperty("createDate")]
        public DateTime CreateDate { get; set; }
    }
}
