/*
 * Models the sensor-list response, whose data is an ObservableCollection of the nested
 * EachSensorModel. Unlike EachSensor in Controller.cs, nearly every field here is object? or
 * string?. As a result, null, numbers, strings or nested JSON all deserialize without a conversion
 * error. The object fields then hold boxed scalars or Newtonsoft JToken values that callers must
 * inspect. MainValue and SubValue reuse Observation.
 */
using System;
using Newtonsoft.Json;
using System.Collections.ObjectModel;

namespace BralaRa.Model
{
    public class SensorListResponseModel
    {
        [JsonProperty("httpStatusCode")]
        public long HttpStatusCode { get; set; }

        [JsonProperty("message")]
        public string? Message { get; set; }

        [JsonProperty("data")]
        public ObservableCollection<EachSensorModel>? Data { get; set; }

        [JsonProperty("appErrorCode")]
        public object? AppErrorCode { get; set; }

        /// <summary>
        /// Nested, so outside code names it SensorListResponseModel.EachSensorModel.
        /// </summary>
        public class EachSensorModel
        {
            [JsonProperty("id")]
            public string? Id { get; set; }

            [JsonProperty("equipmentId")]
            public string? EquipmentId { get; set; }

            [JsonProperty("equipmentIotId")]
            public string? EquipmentIotId { get; set; }

            /// <summary>
            /// Read as object, so using it as text needs a type check; a JSON string arrives as a
            /// boxed string.
            /// </summary>
            [JsonProperty("name")]
            public object? Name { get; set; }

            [JsonProperty("model")]
            public string? Model { get; set; }

            [JsonProperty("typeCode")]
            public object? TypeCode { get; set; }

            [JsonProperty("serialNumber")]
            public object? SerialNumber { get; set; }

            [JsonProperty("sensorState")]
            public object? SensorState { get; set; }

            /// <summary>
            /// Accepts a JSON null, where EachSensor.MeasuringModeCode, a long, would make
            /// Newtonsoft throw.
            /// </summary>
            [JsonProperty("measuringModeCode")]
            public object? MeasuringModeCode { get; set; }

            [JsonProperty("statusInfo")]
            public object? StatusInfo { get; set; }

            [JsonProperty("sensorId")]
            public object? SensorId { get; set; }

            [JsonProperty("mainValue")]
            public Observation? MainValue { get; set; }

            [JsonProperty("subValue")]
            public Observation? SubValue { get; set; }

            [JsonProperty("sensorPod")]
            public object? SensorPod { get; set; }

            [JsonProperty("controllerName")]
            public string? ControllerName { get; set; }

            [JsonProperty("controllerId")]
            public object? ControllerId { get; set; }
        }
    }
}
