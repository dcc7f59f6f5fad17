using System;
using System.Globalization;
using Xamarin.Forms;

namespace BralaRa.Common.Converters
{
    /// <summary>
    /// Colours a live value by the state icon the dashboard chose for it (LiveDataPageViewModel
    /// sets AlertImageSource): amber for out of range, red for invalid, grey for maintenance, and
    /// black for a valid reading or anything else.
    /// </summary>
    public class AlertTypeToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string icon = value?.ToString() ?? string.Empty;
            if (icon.Contains("icon_alert_amber"))
                return Color.FromHex("#F5A623");
            if (icon.Contains("icon_alert_red"))
                return Color.FromHex("#D0021B");
            if (icon.Contains("icon_alert_maintenance"))
                return ResourceColors.Get("DisableGreyColor", "#A6A6A6");
            return Color.Black;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Maps a measured state (VALID, OFL, INVALID, MAINTENANCE, ...) to its state icon, the same
    /// icons LiveDataPageViewModel assigns.
    /// </summary>
    public class AlertTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value?.ToString()?.ToUpperInvariant())
            {
                case "VALID":
                    return "icon_right_tick_green.png";
                case "OFL":
                    return "icon_alert_amber.png";
                case "MAINTENANCE":
                    return "icon_alert_maintenance.png";
                default:
                    return "icon_alert_red.png";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Reads a colour from the application resources, where the accent colours are kept as hex
    /// strings (and the others as Colors); falls back to the given hex when the key is missing.
    /// </summary>
    internal static class ResourceColors
    {
        public static Color Get(string key, string fallbackHex)
        {
            var resources = Application.Current?.Resources;
            if (resources != null && resources.TryGetValue(key, out object value) && value != null)
            {
                if (value is Color color)
                    return color;
                Color parsed = Color.FromHex(value.ToString());
                if (parsed != Color.Default)
                    return parsed;
            }
            return Color.FromHex(fallbackHex);
        }
    }
}
