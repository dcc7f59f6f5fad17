namespace BralaRa.Common.Utilities
{
    /// <summary>
    /// Sensor mapping helpers; CompareParameterHistoricalDataPageViewModel imports it statically.
    /// </summary>
    public static class SensorMappingUtils
    {
    }
}
