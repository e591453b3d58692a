/*
 * Two one-way converters report whether a bound value exists: NullToBooleanConverter gives true
 * for a value, NullToNegativeBooleanConverter gives true for null.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace TordaVia.Converters
{
    public class NullToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only null gives false; an empty string still counts as a value.
            return value != null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Neither converter can rebuild a value from a boolean, so ConvertBack gives null in
            // both.
            return null;
        }
    }

    public class NullToNegativeBooleanConverter : IValueConverter
    {
        /// <summary>
        /// An empty string is a value here too, so it gives false.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The exact opposite of NullToBooleanConverter.
            return value == null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
