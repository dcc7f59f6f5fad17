/*
 * Json.NET shapes for a reply holding suggested maintenance items as a string array nested under
 * the data object, plus a key and value pair type for those items.
 */
using Newtonsoft.Json;

namespace BralaRa.Model
{
    public class SuggestedMaintenanceResponse
    {
        [JsonProperty("httpStatusCode")]
        public long HttpStatusCode { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("data")]
        public SuggestedMaintenanceListItems Data { get; set; }

        [JsonProperty("appErrorCode")]
        public object AppErrorCode { get; set; }
    }

    public class SuggestedMaintenanceListItems
    {
        [JsonProperty("suggestedMaintenanceList")]
        public string[] SuggestedMaintenanceList { get; set; }
    }

    /// <summary>
    /// Not read from JSON; a plain pair set in code.
    /// </summary>
    public class SuggestedMaintenanceKeyValue
    {
        public string MaintenanceKey { get; set; }
        public string MaintenanceValue { get; set; }
    }
}
