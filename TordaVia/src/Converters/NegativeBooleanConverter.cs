/*
 * Inverts a boolean for two-way bindings, counting null and any non-bool value as false before
 * inverting.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace TordaVia.Converters
{
    public class NegativeBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything that is not true, including null, gives true.
            return !(value is bool b && b);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Uses the same rule as Convert, so true and false swap in either direction.
            return !(value is bool b && b);
        }
    }
}
