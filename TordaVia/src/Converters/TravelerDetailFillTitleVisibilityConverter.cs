/*
 * Tells whether a flight traveller already has a name, so its filled title can be shown.
 */
using System;
using System.Globalization;
using TordaVia.Models.Flight;
using Xamarin.Forms;

namespace TordaVia.Converters
{
	public class TravelerDetailFillTitleVisibilityConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
		    // False for null or non-FlightTraveler values, because ?. yields null for them.
		    return !string.IsNullOrEmpty((value as FlightTraveler)?.Name);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
		    return new FlightTraveler();
		}
	}
}
