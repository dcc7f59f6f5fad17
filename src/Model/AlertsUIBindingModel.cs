/*
 * Flat set of text properties for showing one alert in the user interface.
 */
namespace BralaRa.Model
{
    public class AlertsUIBindingModel
    {
        public long AlertId { get; set; }
        public string AlertTitle { get; set; }
        public string AlertDescription { get; set; }
        /// <summary>
        /// The date and time is text, so formatting is done before it is assigned here.
        /// </summary>
        public string AlertDateTime { get; set; }
        public string ControllerName { get; set; }
        public string SensorDetails { get; set; }
        public string ProcessDetails { get; set; }
        public string AlertTypeWithErrorCode { get; set; }
        public string Priority { get; set; }
    }
}
