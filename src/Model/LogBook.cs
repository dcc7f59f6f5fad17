/*
 * Json.NET shapes for a reply listing logbook messages. LogbookResponse wraps status, message and
 * error code around an observable list of LogBook entries. Each entry's timestamp is read into a
 * DateTimeOffset under a different C# name.
 */
using System;
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace BralaRa.Model
{
    public class LogbookResponse
    {
        [JsonProperty("httpStatusCode")]
        public long HttpStatusCode { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("data")]
        public ObservableCollection<LogBook> Data { get; set; }

        [JsonProperty("appErrorCode")]
        public object AppErrorCode { get; set; }
    }

    public class LogBook
    {
        [JsonProperty("messageId")]
        public long MessageId { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("typeId")]
        public string TypeId { get; set; }

        [JsonProperty("sensorName")]
        public string SensorName { get; set; }

        [JsonProperty("sensorSerialNumber")]
        public string SensorSerialNumber { get; set; }

        [JsonProperty("logbookCode")]
        public string LogbookCode { get; set; }

        [JsonProperty("logbookTimestamp")]
        public DateTimeOffset DateTimeValue { get; set; }
    }
}
