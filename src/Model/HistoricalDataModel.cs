/*
 * Json.NET shapes for historical data replies, one for graph view and one for table view. Both
 * wrap status, message and error code around a payload of column headers plus rows of string
 * values. They differ only in the C# names given to those two JSON keys.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BralaRa.Model
{
    public class HistoricalDataGraphViewModel
    {
        [JsonProperty("httpStatusCode")]
        public long HttpStatusCode { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("data")]
        public GraphViewDataModel Data { get; set; }

        [JsonProperty("appErrorCode")]
        public object AppErrorCode { get; set; }
    }

    public class GraphViewDataModel
    {
        [JsonProperty("headers")]
        public IList<string> Axes { get; set; }

        [JsonProperty("values")]
        public List<List<string>> DataPoints { get; set; }
    }

    public class HistoricalDataTableViewModel
    {
        [JsonProperty("httpStatusCode")]
        public long HttpStatusCode { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("data")]
        public TableViewDataModel Data { get; set; }

        [JsonProperty("appErrorCode")]
        public object AppErrorCode { get; set; }
    }

    public class TableViewDataModel
    {
        [JsonProperty("headers")]
        public IList<string> Headers { get; set; }

        [JsonProperty("values")]
        public List<List<string>> Values { get; set; }
    }
}
