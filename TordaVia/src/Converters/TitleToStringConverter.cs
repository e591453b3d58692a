/*
 * Maps a numeric title code to its localized label and back: 0 is Mr, 1 is Mrs, anything else is
 * Ms.
 */
using System;
using System.Globalization;
using TordaVia.Resources;
using Xamarin.Forms;

namespace TordaVia.Converters
{
    public class TitleToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var val = System.Convert.ToInt32(value);
            switch (val)
            {
                case 1: return AppResource.TravelerMrs;
                case 0: return AppResource.TravelerMr;
                // Any code other than 0 and 1, e.g. 2 or -5, shows Ms.
                default: return AppResource.TravelerMs;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {

            string dd = (string)value;
            // Inverse mapping: text matching neither Mr nor Mrs gives 2, so unknown labels become
            // Ms.
            return dd.Equals(AppResource.TravelerMr) ? 0 : dd.Equals(AppResource.TravelerMrs) ? 1 : 2;
        }
    }
}
