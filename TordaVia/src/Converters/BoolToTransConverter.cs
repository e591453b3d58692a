using System;
using System.Globalization;
using Xamarin.Forms;

namespace TordaVia.Converters
{
    public class BoolToTransConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // True is fully opaque; anything else is faded to 0.3, e.g. a tool that is sold out.
            return value is bool b && b ? 1d : 0.3d;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is double d && d == 1d;
        }
    }
}
