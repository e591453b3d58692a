/*
 * Upper-cases text for display and normalizes it on the way back.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace TordaVia.Converters
{
    public class UppercaseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return value;
                
            // Non-null values must be strings; ToUpper follows the current culture.
            return (value as string).ToUpper();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Normalize applies Unicode form C; a null value throws.
            return (value as string).Normalize();
        }
    }
}
