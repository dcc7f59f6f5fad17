/*
 * Json.NET reads a sensor's settings into this model, each JsonProperty naming the API's field.
 * Range serves both the main (Mp) and the sub (Sp) range.
 */
using Newtonsoft.Json;

namespace BralaRa.Model
{
    /// <summary>
    /// Settings of one sensor: identity, software, measuring mode and the main and sub ranges.
    /// </summary>
    public class SensorData
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("model")]
        public string Model { get; set; }

        [JsonProperty("serialNo")]
        public string SerialNo { get; set; }

        [JsonProperty("measuringMode")]
        public string MeasuringMode { get; set; }

        [JsonProperty("swVersion")]
        public string SwVersion { get; set; }

        [JsonProperty("rangeMp")]
        public Range RangeMp { get; set; }

        [JsonProperty("rangeSp")]
        public Range RangeSp { get; set; }
    }

    /// <summary>
    /// A min or max missing from the JSON reads as 0, and a missing unit reads as null.
    /// </summary>
    public class Range
    {
        [JsonProperty("min")]
        public double Min { get; set; }

        [JsonProperty("max")]
        public double Max { get; set; }

        [JsonProperty("uoM")]
        public string UoM { get; set; }
    }
}
