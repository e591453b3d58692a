using System;
using System.Globalization;
using Xamarin.Forms;

namespace TordaVia.Converters
{
    public class DateIndoConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Parameter "0" gives the Indonesian day name ("Senin"), "1" the month name
            // ("Januari"), anything else the whole date ("05 Januari 2024").
            var format = "0".Equals(parameter) ? "dddd" : "1".Equals(parameter) ? "MMMM" : "dd MMMM yyyy";
            return ((DateTime)value).ToString(format, CultureInfo.GetCultureInfo("id-ID"));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
