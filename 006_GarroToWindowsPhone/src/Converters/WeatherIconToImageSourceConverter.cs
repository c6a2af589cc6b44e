/*
 * Turns an integer weather condition code into an image asset path, with the converter parameter
 * choosing the kind. TileIcon and StaticBackground look up one shared file name for a group of
 * codes and differ only in folder, while SkyIcon uses the code itself padded to two digits. Any
 * other parameter gives an empty string.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace GarroTo.Windows.Phone.Converters
{
    public class WeatherIconToImageSourceConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// The bound value must be a boxed int; the unboxing cast throws for null or any other
			// type.
			int weatherCode = (int)value;

			switch (parameter.ToString())
			{
				case "TileIcon":
					return string.Format("/Assets/App/IconTiles/{0}.jpg", GetBackgroudImageFileNameFromConditionCode(weatherCode));
				case "SkyIcon":
					// The d2 format pads single digits, so code 7 gives
					// /Assets/Icons100x100/07.jpg.
					return string.Format("/Assets/Icons100x100/{0:d2}.jpg", weatherCode);
                case "StaticBackground":
                    return GetBackgroundImage(weatherCode);
			}

			return "";
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

        private string GetBackgroundImage(int? weatherCode)
        {
            if (weatherCode != null)
            {
                var fileName = GetBackgroudImageFileNameFromConditionCode((int)weatherCode);
                return string.Format("/Assets/StaticBackgrounds/{0}.jpg", fileName);
            }

            return "";
        }

        /// <summary>
        /// Several codes share one image whose name joins its codes, so 41 gives "15_41_42". Codes
        /// that are not listed, such as 9, 10, 27, 28, anything above 44 or below 1, fall back to
        /// "01_02".
        /// </summary>
        private string GetBackgroudImageFileNameFromConditionCode(int conditionCode)
        {
            switch (conditionCode)
            {
                case 1:
                case 2:
                    return "01_02";
                case 3:
                case 4:
                case 5:
                    return "03_04_05";
                case 6:
                case 7:
                case 8:
                    return "06_07_08";
                case 11:
                    return "11";
                case 12:
                case 13:
                case 39:
                case 40:
                    return "12_13_39_40";
                case 14:
                    return "14";
                case 15:
                case 41:
                case 42:
                    return "15_41_42";
                case 16:
                case 17:
                    return "16_17";
                case 18:
                    return "18";
                case 19:
                case 43:
                    return "19_43";
                case 20:
                case 21:
                    return "20_21";
                case 22:
                case 23:
                case 44:
                    return "22_23_44";
                case 24:
                case 25:
                case 26:
                    return "24_25_26";
                case 29:
                    return "29";
                case 30:
                case 31:
                case 32:
                case 34:
                case 35:
                case 36:
                case 37:
                    return "30_31_32_34_35_36_37";
                case 33:
                    return "33";
                case 38:
                    return "38";

                default:
                    return "01_02";
            }
        }
    }
}
