using Prism;
using System;
using System.Globalization;
using TordaVia.Models.Train;
using Xamarin.Forms;

namespace TordaVia.Converters.Train
{
    public class SeatToLabelColorConverter : IValueConverter
    {
        /// <summary>
        /// Converts a seat's set of boolean properties into a display color for the seat number label
        /// </summary>
        /// <param name="value">The value to be converted</param>
        /// <param name="targetType">The target type of the value</param>
        /// <param name="parameter">Not used</param>
        /// <param name="culture">The culture settings</param>
        /// <returns>The color corresponding to the seat status</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Seat seat = (Seat)value;
            // Transparent is the default, so the number is invisible for null, Type 0 and
            // unselected Type 1 seats.
            Color color = Color.Transparent;
            if (seat == null)
                return color;

            // IsActive and Available are not checked, so any selected Type 1 seat gets a white
            // label.
            if (seat.Type == -1)
                color = Color.Gray;
            else
            if (seat.Type == 1 && seat.IsSelected)
                color = Color.White;

            return color;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Color c = (Color)value;
            // Colours other than White or Gray return a Seat with default values.
            Seat seat = new Seat();
            if (c == Color.White)
            {
                seat.Type = 1;
                seat.IsSelected = true;
            }
            else if (c == Color.Gray)
                seat.Type = -1;

            return seat;
        }

    }
}
