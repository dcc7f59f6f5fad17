using System;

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
        /// To Fahrenheit the value is read as °C; to Celsius it is read as °F. The result is
        /// rounded to two decimals, as no caller rounds it.
        /// </summary>
        public float ConvertTemperature(float value, TemperatureUnit target)
        {
            var converted = target == TemperatureUnit.Fahrenheit ? value * 9.0 / 5.0 + 32.0 : (value - 32.0) * 5.0 / 9.0;
            return (float)Math.Round(converted, 2);
        }
    }
}
