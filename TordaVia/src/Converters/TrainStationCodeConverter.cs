/*
 * Shows a train station's code, or "ALL" when no station is selected.
 */
using System;
using System.Globalization;
using TordaVia.Models.Train;
using Xamarin.Forms;

namespace TordaVia.Converters
{
    public class TrainStationCodeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            TrainStation _item = (TrainStation) value;
            if(_item == null) return "ALL";
            return _item.StationCode;
            
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ( ((string) value).Equals("ALL")){
                // "ALL" maps back to a city-type station with no code. Any other text gives an
                // empty station, so a typed code is not carried back.
                return new TrainStation(){Type = "CITY"};
            }
            return new TrainStation();
 
        }
        
    }
}
