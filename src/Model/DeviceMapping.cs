/*
 * Json.NET shapes for a reply about one device registration: the usual status envelope around a
 * single DeviceMapping read from camel-case JSON names.
 */
using Newtonsoft.Json;

namespace BralaRa.Model
{
    public class DeviceMappingResponse
    {
        [JsonProperty("httpStatusCode")]
        public long HttpStatusCode { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("data")]
        public DeviceMapping Data { get; set; }

        [JsonProperty("appErrorCode")]
        public object AppErrorCode { get; set; }
    }

    public class DeviceMapping
    {
        [JsonProperty("deviceId")]
        public string DeviceId { get; set; }

        /// <summary>
        /// Read as a long; it is 0 when the reply omits it.
        /// </summary>
        [JsonProperty("failureCount")]
        public long FailureCount { get; set; }

        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("isActive")]
        public bool IsActive { get; set; }

        [JsonProperty("userId")]
        public string UserId { get; set; }
    }
}
