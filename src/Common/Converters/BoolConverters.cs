using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;

namespace BralaRa.Common.Converters
{
    /// <summary>
    /// Colours the parts of a reminder by whether it is active. Active: the title and the
    /// interval (ConverterParameter "Title" / "Occurence") in AccentDarkColor, the description
    /// (no parameter) in LightBlackColor. Inactive: every part in DisableGreyColor.
    /// </summary>
    public class BoolToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is bool isActive) || !isActive)
                return ResourceColors.Get("DisableGreyColor", "#A6A6A6");
            switch (parameter?.ToString())
            {
                case "Title":
                case "Occurence":
                    return ResourceColors.Get("AccentDarkColor", "#0072BC");
                default:
                    return ResourceColors.Get("LightBlackColor", "#444444");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Negates a bool (a non-bool counts as false, so it yields true).
    /// </summary>
    public class InverseBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool flag && flag);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool flag && flag);
        }
    }

    /// <summary>
    /// Despite its resource key (CollectionHasValueToBool), answers true when the collection is
    /// null or empty: it decides when the "no data" image shows.
    /// </summary>
    public class CollectionHasValueToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ICollection collection)
                return collection.Count == 0;
            if (value is IEnumerable items && !(value is string))
                return !items.GetEnumerator().MoveNext();
            return value == null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
