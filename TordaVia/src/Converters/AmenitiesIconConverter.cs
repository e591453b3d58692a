using System;
using System.Globalization;
using Xamarin.Forms;

namespace TordaVia.Converters
{
    public class AmenitiesIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Picks the facility icon by name, in English or Indonesian, e.g. "Free WiFi" or
            // "Kolam Renang". A facility without an icon of its own gives no image.
            var name = (value?.ToString() ?? "").ToLower();
            if (name.Contains("wifi") || name.Contains("internet"))
                return ImageSource.FromFile("ic_faselitas_wifi.png");
            if (name.Contains("park"))
                return ImageSource.FromFile("ic_faselitas_parkir.png");
            if (name.Contains("pool") || name.Contains("kolam"))
                return ImageSource.FromFile("ic_faselitas_spool.png");
            if (name.Trim() == "ac" || name.Contains("air cond") || name.Contains("pendingin"))
                return ImageSource.FromFile("ic_faselitas_ac.png");
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
