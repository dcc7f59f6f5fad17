/*
 * Flat text view model for one logbook row in the user interface.
 */
namespace BralaRa.Model
{
    public class LogBookUIBindingModel
    {
        public long LogBookId { get; set; }
        public string LogBookTitle { get; set; }
        public string LogBookDescription { get; set; }
        public string LogBookDateTime { get; set; }
        public string ControllerName { get; set; }
        public string SensorDetails { get; set; }
        public string ProcessDetails { get; set; }
        public string LogbookTypeWithErrorCode { get; set; }

        /// <summary>
        /// One string holding the controller, sensor and equipment details together, set in code
        /// rather than read from JSON.
        /// </summary>
        public string ControllerSensorLogbookEquipmentDetails { get; set; }
    }
}
