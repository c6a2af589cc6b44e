/*
 * Chooses a brush from the application resources for an alarm label: OrangeBrush when the bound
 * List<WeatherAlarmType> holds the alarm named by the converter parameter, Foreground otherwise. A
 * null value returns Foreground before the parameter is read, and a value of any other type also
 * falls through to Foreground.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using GarroTo.Windows.Models.Types;

namespace GarroTo.Windows.Phone.Converters
{
    public class WeatherAlarmFontStyleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return Application.Current.Resources["Foreground"];
            
            var alarmTypesContaining = value as List<WeatherAlarmType>;
            // Parsing ignores case; a parameter naming no member makes Enum.Parse throw.
            var parameterToCompare = (WeatherAlarmType)Enum.Parse(typeof(WeatherAlarmType), parameter.ToString(), true);

            if (alarmTypesContaining != null && alarmTypesContaining.Contains(parameterToCompare))
                return Application.Current.Resources["OrangeBrush"];

            return Application.Current.Resources["Foreground"];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
