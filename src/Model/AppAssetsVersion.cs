/*
 * Maps a JSON object that gives one string per app module for each locale, with en_US and fr_FR as
 * the only keys read.
 */
using Newtonsoft.Json;

namespace BralaRa.Model
{
    /// <summary>
    /// Each property takes one lowercase JSON key, so the C# casing does not need to match the
    /// reply.
    /// </summary>
    public class ResourceModules
    {
        [JsonProperty("dashboard")]
        public string Dashboard { get; set; }

        [JsonProperty("menumodule")]
        public string Menumodule { get; set; }

        [JsonProperty("logbookdata")]
        public string LogBookData { get; set; }

        [JsonProperty("logbookcodes")]
        public string LogBookCodes { get; set; }

        [JsonProperty("sensorsubmodule")]
        public string SensorSubModule { get; set; }

        [JsonProperty("dashboardmodule")]
        public string DashboardModule { get; set; }

        [JsonProperty("sensormodule")]
        public string SensorModule { get; set; }

        [JsonProperty("suggestedmaintenancemodule")]
        public string SuggestedMaintenanceModule { get; set; }
    }

    public class AppAssetsVersion
    {
        /// <summary>
        /// Json.NET skips locale keys in the JSON that have no matching property here, so a third
        /// locale is dropped unless a property is added for it.
        /// </summary>
        [JsonProperty("en_US")]
        public ResourceModules EnUs { get; set; }

        [JsonProperty("fr_FR")]
        public ResourceModules FrFr { get; set; }
    }
}
