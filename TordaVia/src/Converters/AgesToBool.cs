/*
 * Maps a traveler's age group to a bool for bindings and back.
 */
using System;
using System.Globalization;
using TordaVia.Models.Flight;
using Xamarin.Forms;

namespace TordaVia.Converters
{
    public class AgesToBool : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // True for an adult traveler only; children and infants give false.
            return value is FlightTraveler.Ages age && age == FlightTraveler.Ages.Adult;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only two results are possible: true gives Adult, and false or a non-bool value gives
            // Child, so no other age group ever comes back.
            return value is bool b && b ? FlightTraveler.Ages.Adult : FlightTraveler.Ages.Child;
        }
    }
}
