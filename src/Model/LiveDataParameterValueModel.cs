/*
 * Json.NET shapes for live sensor data. LiveDataParameterValueModel maps one reading, with several
 * C# names that differ from their JSON keys. LiveDataSensorValueResponse wraps an observable list
 * of those readings with lowercase envelope properties. Json.NET matches those by name, ignoring
 * case, so they need no attributes.
 */
using System;
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace BralaRa.Model
{
    public class LiveDataParameterValueModel
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("plantId")]
        public long PlantId { get; set; }

        [JsonProperty("plantName")]
        public string PlantName { get; set; }

        [JsonProperty("controllerName")]
        public string ControllerName { get; set; }

        [JsonProperty("edgeId")]
        public long EdgeId { get; set; }

        /// <summary>
        /// Read time stays as text; it is not parsed into a date here.
        /// </summary>
        [JsonProperty("readTime")]
        public string ReadTime { get; set; }

        [JsonProperty("serialNo")]
        public string SensorName { get; set; }

        /// <summary>
        /// No attribute, so it is only filled from a field of the same name; otherwise it stays
        /// null until set in code.
        /// </summary>
        public string NetworkName { get; set; }

        [JsonProperty("measuringMode")]
        public string ParamterName { get; set; }

        [JsonProperty("mainValue")]
        public string MainValue { get; set; }

        [JsonProperty("mainValueUoM")]
        public string MainValueUoM { get; set; }

        [JsonProperty("subValue")]
        public string SubValue { get; set; }

        [JsonProperty("subValueUoM")]
        public string SubValueUoM { get; set; }

        [JsonProperty("sensorState")]
        public string SensorState { get; set; }

        [JsonProperty("mainValueState")]
        public string MainValueState { get; set; }

        [JsonProperty("subValueState")]
        public string SubValueState { get; set; }

        [JsonProperty("snumber")]
        public string Snumber { get; set; }
        /// <summary>
        /// No attribute, so it stays null unless the JSON has a field of that name or code sets it.
        /// </summary>
        public string AlarmType { get; set; }
    }

    public class LiveDataSensorValueResponse
    {
        public int httpStatusCode { get; set; }
        public string message { get; set; }
        /// <summary>
        /// Observable, so bound views follow later changes to the list.
        /// </summary>
        public ObservableCollection<LiveDataParameterValueModel> data { get; set; }
        public Object appErrorCode { get; set; }
    }
}
