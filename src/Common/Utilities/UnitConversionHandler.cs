namespace BralaRa.Common.Utilities
{
    /// <summary>
    /// Converts a temperature given in the other unit into the target unit.
    /// </summary>
    public class UnitConversionHandler
    {
        public enum TemperatureUnit
        {
            Celsius,
            Fahrenheit
        }

        public static UnitConversionHandler Instance { get; } = new UnitConversionHandler();

        /// <summary>
        /// To Fahrenheit the value is read as °C; to Celsius it is read as °F.
        /// </summary>
        public float ConvertTemperature(float value, TemperatureUnit target)
        {
            return target == TemperatureUnit.Fahrenheit ? value * 9f / 5f + 32f : (value - 32f) * 5f / 9f;
        }
    }
}
