using Newtonsoft.Json;

namespace BralaRa.Model
{
    /// <summary>
    /// A threshold alarm defined on the main or sub value of one sensor: it is raised when the value
    /// passes Value (below it for a lower limit, above it for an upper one) and cleared once the value
    /// is back by Hysteresis. The property names are those ThresholdAlarmsListPage binds.
    /// </summary>
    public class ThresholdAlarm
    {
        [JsonProperty("thresholdAlarmId")]
        public long ThresholdAlarmId { get; set; }

        [JsonProperty("equipmentIotId")]
        public string EquipmentIotId { get; set; }

        /// <summary>
        /// "MAIN" or "SUB": the value of the sensor the alarm watches.
        /// </summary>
        [JsonProperty("valueType")]
        public string ValueType { get; set; }

        [JsonProperty("measuredVariable")]
        public string MeasuredVariable { get; set; }

        [JsonProperty("isLowerLimit")]
        public bool IsLowerLimit { get; set; }

        [JsonProperty("value")]
        public double Value { get; set; }

        [JsonProperty("hysteresis")]
        public double Hysteresis { get; set; }

        [JsonProperty("designation")]
        public string Designation { get; set; }

        [JsonProperty("uom")]
        public string UOM { get; set; }
    }
}
