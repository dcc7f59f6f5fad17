/*
 * Describes a controller and the sensors attached to it, as Newtonsoft.Json reads them through the
 * camelCase keys named in each JsonProperty attribute. Controller holds its sensors in an
 * ObservableCollection of EachSensor, which raises change notifications when items are added or
 * removed. Each sensor carries up to two Observation readings, main and sub. The nullable
 * annotations are compiler hints only: Newtonsoft leaves any absent reference property null,
 * whatever its annotation.
 */
using System;
using Newtonsoft.Json;
using System.Collections.ObjectModel;

namespace BralaRa.Model
{
    public class Controller
    {
        [JsonProperty("controllerType")]
        public string ControllerType { get; set; }

        [JsonProperty("controllerSerial")]
        public string? ControllerSerial { get; set; }

        [JsonProperty("controllerName")]
        public string? ControllerName { get; set; }

        /// <summary>
        /// Typed as object, so a JSON string arrives as a boxed string and a JSON object or array
        /// as a Newtonsoft JToken; callers must check the runtime type.
        /// </summary>
        [JsonProperty("controllerSW")]
        public object ControllerSw { get; set; }

        [JsonProperty("controllerId")]
        public string ControllerId { get; set; }

        /// <summary>
        /// A number here, while EachSensor.EquipmentIotId is a string, so comparing the two needs a
        /// conversion.
        /// </summary>
        [JsonProperty("controllerIotId")]
        public long ControllerIotId { get; set; }

        [JsonProperty("sensors")]
        public ObservableCollection<EachSensor> Sensors { get; set; }
    }


    public class EachSensor
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("equipmentId")]
        public string EquipmentId { get; set; }

        [JsonProperty("equipmentIotId")]
        public string EquipmentIotId { get; set; }

        [JsonProperty("name")]
        public string SensorName { get; set; }

        [JsonProperty("model")]
        public string? Model { get; set; }

        [JsonProperty("typeCode")]
        public string? TypeCode { get; set; }

        [JsonProperty("serialNumber")]
        public string? SerialNumber { get; set; }

        [JsonProperty("sensorState")]
        public string? SensorState { get; set; }

        /// <summary>
        /// Non-nullable long: an absent key leaves 0, and a JSON null makes Newtonsoft throw during
        /// deserialization.
        /// </summary>
        [JsonProperty("measuringModeCode")]
        public long MeasuringModeCode { get; set; }

        [JsonProperty("statusInfo")]
        public string StatusInfo { get; set; }

        [JsonProperty("sensorId")]
        public string SensorId { get; set; }

        [JsonProperty("sensorPod")]
        public long? SensorPod { get; set; }

        [JsonProperty("controllerName")]
        public string ControllerName { get; set; }

        [JsonProperty("controllerId")]
        public string ControllerId { get; set; }

        [JsonProperty("mainValue")]
        public Observation? MainValue { get; set; }

        [JsonProperty("subValue")]
        public Observation? SubValue { get; set; }
    }

    public class Observation
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("valueState")]
        public string ValueState { get; set; }

        [JsonProperty("uom")]
        public string Uom { get; set; }

        /// <summary>
        /// The reading is text, not a number, so any arithmetic needs parsing first; ValueState and
        /// Uom travel beside it.
        /// </summary>
        [JsonProperty("value")]
        public string Value { get; set; }

        [JsonProperty("epochInMillis")]
        public long? EpochInMillis { get; set; }
    }
}
