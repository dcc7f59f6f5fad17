/*
 * Json.NET shapes for a reply listing gateways, each with its serial number, update info and a
 * collection of controllers.
 */
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace BralaRa.Model
{
    public class LiveDataResponse
    {
        [JsonProperty("httpStatusCode")]
        public System.Net.HttpStatusCode HttpStatusCode { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("data")]
        public ObservableCollection<XGateWay> XGateWays { get; set; }

        [JsonProperty("appErrorCode")]
        public object AppErrorCode { get; set; }
    }

    public class XGateWay
    {

        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("xgwSerialNumber")]
        public string XgwSerialNumber { get; set; }

        [JsonProperty("updatedBy")]
        public string UpdatedBy { get; set; }

        [JsonProperty("updatedAt")]
        public string UpdatedAt { get; set; }

        [JsonProperty("controllers")]
        public ObservableCollection<Controller> Controllers { get; set; }
    }
}
