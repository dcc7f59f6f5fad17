/*
 * Checks UnitConversionHandler's temperature conversion in both directions against known points,
 * to three decimal places.
 */
using BralaRa.Common.Utilities;
using Xunit;

namespace BralaRa.Tests
{
    public class UnitConversionTests
    {
        [Fact]
        public void ConvertsBetweenCelsiusAndFahrenheitAsTheDashboardCallsIt()
        {
            var handler = UnitConversionHandler.Instance;
            Assert.Equal(212f, handler.ConvertTemperature(100f, UnitConversionHandler.TemperatureUnit.Fahrenheit), 3);
            Assert.Equal(-40f, handler.ConvertTemperature(-40f, UnitConversionHandler.TemperatureUnit.Celsius), 3);
            Assert.Equal(20f, handler.ConvertTemperature(68f, UnitConversionHandler.TemperatureUnit.Celsius), 3);
            // 16.8 × 1.8 + 32 = 62.24; printing with the invariant culture checks that the float
            // result shows no visible rounding error.
            Assert.Equal("62.24", handler.ConvertTemperature(16.8f, UnitConversionHandler.TemperatureUnit.Fahrenheit).ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
