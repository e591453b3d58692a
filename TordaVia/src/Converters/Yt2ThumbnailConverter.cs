/*
 * Builds a YouTube thumbnail image address from a video id.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace TordaVia.Converters
{
    public class Yt2ThumbnailConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null id gives an address with an empty id segment.
            return "https://img.youtube.com/vi/" + (string)value + "/0.jpg";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // ConvertBack returns the address unchanged, not the video id.
            return (string)value;
        }
    }
}
