/*
 * Labels a flight traveller by name, or by age group and one-based position while the name is
 * still empty.
 */
using System;
using System.Globalization;
using TordaVia.Models.Flight;
using TordaVia.Resources;
using Xamarin.Forms;

namespace TordaVia.Converters
{
	public class TravelerIndexConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if(value is FlightTraveler)
			{
				FlightTraveler item = (FlightTraveler)value;
				
				if (!string.IsNullOrEmpty(item.Name))
					return item.Name;
				
				// Index is zero-based, so a child with Index 0 reads "<child label> 1". Any age
				// other than Adult and Child uses the baby label.
				switch (item.Age)
				{
    				case FlightTraveler.Ages.Adult:
    					return AppResource.FlightFormPassengerAdult + " " + (item.Index + 1);
    				case FlightTraveler.Ages.Child:
    					return AppResource.FlightFormPassengerChild + " " + (item.Index + 1);
    				default:
    					return AppResource.FlightFormPassengerBaby + " " + (item.Index + 1);
				}
			}
			// Returned for null or any non-FlightTraveler value.
			return "-ERROR-";
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
		    // ConvertBack always yields Adult.
		    return FlightTraveler.Ages.Adult;

		}
	}
}
