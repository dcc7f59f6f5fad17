using Newtonsoft.Json;

namespace BralaRa.Model
{
    /// <summary>
    /// The cloud API's envelope {httpStatusCode, message, data, appErrorCode} for payloads that
    /// have no envelope model of their own (profile, one reminder, a sensor's alerts ...).
    /// Used by APIController only.
    /// </summary>
    public class ApiResponse<T>
    {
        [JsonProperty("httpStatusCode")]
        public long HttpStatusCode { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("data")]
        public T Data { get; set; }

        [JsonProperty("appErrorCode")]
        public object AppErrorCode { get; set; }
    }
}
