/*
 * A single synchronous operation that adds a new threshold alarm and takes no arguments.
 */
namespace BralaRa.Services.ModuleServices.SensorDetails.ThresholdAlarms
{
    public interface IAddNewThresholdAlarmService
    {
        void AddNewThresholdAlarm();
    }
}
