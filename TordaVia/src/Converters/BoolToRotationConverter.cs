using System;
using System.Globalization;
using Xamarin.Forms;

namespace TordaVia.Converters
{
    public class BoolToRotationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // True turns the arrow upside down (180 degrees); anything else leaves it at 0.
            return value is bool b && b ? 180d : 0d;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is double d && d == 180d;
        }
    }
}
