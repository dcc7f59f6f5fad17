/*
 * Wraps one SensorData in the status, message, data and error-code envelope the other response
 * models share.
 */
using Newtonsoft.Json;

namespace BralaRa.Model
{
    public class SensorResponse
    {
        [JsonProperty("httpStatusCode")]
        public long HttpStatusCode { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("data")]
        public SensorData Data { get; set; }

        [JsonProperty("appErrorCode")]
        public object AppErrorCode { get; set; }
    }
}
