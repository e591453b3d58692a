/*
 * Removes web links from a text before it is displayed.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using System.Text.RegularExpressions;

namespace TordaVia.Converters
{
    public class StripHyperlink : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null ? "" : Regex.Replace((string)value, @"http[^\s]+", "");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return "";
        }
    }
}
