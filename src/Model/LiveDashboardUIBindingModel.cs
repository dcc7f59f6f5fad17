/*
 * View models for the live dashboard. One flat row of text per sensor reading, and a list of such
 * rows under a header title.
 */
using System.Collections.Generic;

namespace BralaRa.Model
{
    public class LiveDashboardUIBindingModel
    {
        public string ControllerName { get; set; }
        public string SensorSerialId { get; set; }
        public string SensorEquipmentIotId { get; set; }
        public string SensorModelName { get; set; }
        public string SensorSerialNumber { get; set; }
        public string SensorState { get; set; }
        public string ParameterName { get; set; }
        /// <summary>
        /// Values and their units are strings, so they are shown as text without number formatting
        /// here.
        /// </summary>
        public string MainValue { get; set; }
        public string MainValueUoM { get; set; }
        public string SubValue { get; set; }
        public string SubValueUoM { get; set; }
        public string SensorName { get; set; }
        public string MainValueMeasuredState { get; set; }
        public string SubValueMeasuredState { get; set; }
        /// <summary>
        /// Holds the image source for the row's alert icon as a string.
        /// </summary>
        public string AlertImageSource { get; set; }
        public string SensorEquipmentId { get; set; }
    }

    /// <summary>
    /// Groups rows under one title, e.g. a header naming a controller above its sensor readings.
    /// </summary>
    public class LiveDataCompleteModel
    {
        public List<LiveDashboardUIBindingModel> LiveDataValues { get; set; }
        public string ListHeaderTitle { get; set; }
    }
}
