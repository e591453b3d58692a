/*
 * Turns the marking flag into the Indonesian caption of the mark button, and reads that caption
 * back into the flag.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace TordaVia.Converters
{
    public class BoolMarkedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // While marking is on, the button offers to cancel it.
            return value is bool b && b ? "BATAL TANDAI" : "TANDAI";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only the exact cancel caption reads back as true; "TANDAI", null or any other text
            // gives false.
            return "BATAL TANDAI".Equals(value);
        }
    }
}
