/*
 * Holds two one-way converters for traveller forms. One reports whether a flight traveller still
 * lacks a name. The other picks a change or a choose label, depending on whether the value is a
 * baggage option.
 */
using System;
using System.Globalization;
using TordaVia.Models.Flight;
using Xamarin.Forms;

namespace TordaVia.Converters
{
    public class TravelerDetailFillTitleNegativeVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // True for null, for non-FlightTraveler values and for an empty name; the opposite of
            // TravelerDetailFillTitleVisibilityConverter.
            return string.IsNullOrEmpty((value as FlightTraveler)?.Name);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return new FlightTraveler();
        }
    }
    public class TravelerMedicSelectLabel : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any non-BaggageClz value, including null, shows the choose label.
            if (value is TordaVia.Models.APIModels.Flight.BaggageClz) return "UBAH";
            return "PILIH";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // ConvertBack returns a new blank traveller.
            return new FlightTraveler();
        }
    }
}
