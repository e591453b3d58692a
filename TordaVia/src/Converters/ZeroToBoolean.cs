/*
 * Turns a value into a boolean by testing whether its trimmed text is exactly "0".
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace TordaVia.Converters
{
    public class ZeroToBoolean : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if(parameter == null){
                // Null counts as empty text, so it gives true; "00" or "0.0" are not "0" and also
                // give true.
                return ! (value?.ToString() ?? "").Trim().Equals("0");
            }

            // Only "inv" reverses the result; any other parameter acts like none.
            if (((string)parameter).Equals("inv")){
                return (value?.ToString() ?? "").Trim().Equals("0");
            }

            return !(value?.ToString() ?? "").Trim().Equals("0");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return 0;
        }
    }
}
