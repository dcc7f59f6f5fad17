using System;
using System.Globalization;
using Xamarin.Forms;

namespace BralaRa.Common.Converters
{
    /// <summary>
    /// Shows a timestamp in the app-wide "dd-MMM-yyyy hh:mm tt" form, in local time. Accepts a
    /// DateTime, a DateTimeOffset or their text; text already in the app form is shown as given,
    /// text without an offset counts as UTC, and anything unreadable is returned unchanged.
    /// </summary>
    public class DateTimeFormatConverter : IValueConverter
    {
        public const string DisplayFormat = "dd-MMM-yyyy hh:mm tt";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case DateTimeOffset offset:
                    return offset.ToLocalTime().ToString(DisplayFormat);
                case DateTime dateTime:
                    return dateTime.ToLocalTime().ToString(DisplayFormat);
                case string text when !string.IsNullOrWhiteSpace(text):
                    if (DateTime.TryParseExact(text, DisplayFormat, CultureInfo.CurrentCulture, DateTimeStyles.None, out _)
                        || DateTime.TryParseExact(text, DisplayFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out _))
                        return text;
                    if (DateTimeOffset.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.AssumeUniversal, out var parsed)
                        || DateTimeOffset.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out parsed))
                        return parsed.ToLocalTime().ToString(DisplayFormat);
                    return text;
                default:
                    return value;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// The latest end date for a range that starts on the given date: two months after it. The
    /// start comes as a DateTime or as "dd-MMM-yyyy" text; anything else yields DateTime.Today.
    /// </summary>
    public class AddTwoMonthsToSelectedDate : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DateTime start = DateTime.Today;
            if (value is DateTime dateTime)
                start = dateTime;
            else if (value is string text)
                DateTime.TryParseExact(text, "dd-MMM-yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out start);
            if (start == default(DateTime))
                start = DateTime.Today;
            return start.AddMonths(2);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
