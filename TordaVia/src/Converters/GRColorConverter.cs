/*
 * Maps a numeric status to green or red, and back.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace TordaVia.Converters
{
    public class GRColorConverter : IValueConverter
    {
        /// <summary>
        /// The status must arrive boxed as a long: an int 1 fails the pattern and shows red.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Green for status 1 (available, as ZOToStringConverter reads it), red otherwise.
            return value is long status && status == 1 ? Color.Green : Color.Red;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any colour but exact green, null included, reads back as 0.
            return Color.Green.Equals(value) ? 1L : 0L;
        }
    }
}
