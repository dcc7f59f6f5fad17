/*
 * Two binding converters map plant data to display values. PlantHealthConverter uses the converter
 * parameter to choose between a translated status label and a status icon file name, picking the
 * alert variant when the value reads as true. PriorityToAlertTypeConverter chooses an amber or red
 * alert icon from a priority value. Both convert one way only.
 */
using BralaRa.Common.Core;
using BralaRa.Common.Utilities;
using System;
using System.Globalization;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace BralaRa.Common.Converters
{
    public class PlantHealthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            String labelText = string.Empty;
            try
            {
                // Any other parameter returns an empty string. A null parameter throws here, is
                // swallowed, and also gives an empty string.
                if (parameter.ToString() == "FacilityHealthText")
                {
                    labelText = GlobalUtils.Instance.TranslateKeyText("selectFacilityPage.label.okay", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE);
                    // Compares the lower-cased string form, so a bool true or the string "True"
                    // both select alert. A null value throws after the okay text is set, so the
                    // okay text is returned.
                    if (value.ToString().ToLower() == "true")
                    {
                        labelText = GlobalUtils.Instance.TranslateKeyText("selectFacilityPage.label.alert", GlobalVariables.LanguageResourceIds.DASHBOARDMODULE);
                    }    
                }
                else if (parameter.ToString() == "FacilityHealthImage")
                {
                    labelText = "icon_facilityhealth_okay.png";
                    if (value.ToString().ToLower() == "true")
                    {
                        labelText = "icon_facilityhealth_alert.png";
                    }    
                }
            }
            catch (Exception)
            {
            }
            return labelText;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back throws, so these converters work only from source to target.
            throw new NotImplementedException();
        }
    }

    public class PriorityToAlertTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Red is the default, returned for null and for every value other than the string "2".
            String labelText = "icon_alert_red.png";
            if (value == null)
            {
                return labelText;
            }
            try
            {
                // Equals against the string "2": a boxed int 2 does not match, so it still gives
                // red.
                if (value.Equals("2"))
                {
                    labelText = "icon_alert_amber.png";
                }

            }
            catch (Exception)
            {
            }
            return labelText;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
