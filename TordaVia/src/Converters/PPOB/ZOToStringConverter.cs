/*
 * Turns a numeric flag into one of two display strings: exactly 1 gives "Tersedia", anything else
 * "Tidak Tersedia", and ConvertBack reverses that.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace TordaVia.Converters.PPOB
{
    public class ZOToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Value must be a boxed long; a boxed int or null throws.
            if((long)value == 1)
            {
                return "Tersedia";
            }

            return "Tidak Tersedia";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Match is exact and case-sensitive, and the result is a boxed int 1 or 0, not a long.
            return (((string)value).Equals("Tersedia")) ? 1 : 0;
        }
    }
}
