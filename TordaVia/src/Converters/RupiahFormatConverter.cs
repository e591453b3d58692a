/*
 * Formats a whole-rupiah amount as an id-ID currency string without its "Rp" symbol, and shows -1
 * as a dash.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace TordaVia.Converters
{
    class RupiahFormatConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Accepts any convertible number or numeric text; null becomes 0.
            long lonValue = System.Convert.ToInt64(value);
            if (lonValue == -1) return "-";
    		return lonValue.ToString("C", System.Globalization.CultureInfo.GetCultureInfo("id-ID")).ToLower().Replace("rp", "");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boxed long is formatted back; any other value, including a string, formats as
            // 0.
            return (value is long? (long)value : 0L).ToString("C", System.Globalization.CultureInfo.GetCultureInfo("id-ID")).ToLower().Replace("rp", "");
        }
    }
}
