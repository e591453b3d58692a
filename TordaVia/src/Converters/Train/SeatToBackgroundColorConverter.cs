using TordaVia.Models.Train;
using Prism;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace TordaVia.Converters.Train
{
    public class SeatToBackgroundColorConverter : IValueConverter
    {
        /// <summary>
        /// Converts a seat's set of boolean properties into a display color for the seat button
        /// </summary>
        /// <param name="value">The value to be converted</param>
        /// <param name="targetType">The target type of the value</param>
        /// <param name="parameter">Not used</param>
        /// <param name="culture">The culture settings</param>
        /// <returns>The color corresponding to the seat status</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a Seat throws InvalidCastException here. Null passes the cast
            // and is drawn LightGray.
            Seat seat = (Seat)value;
            Color color = Color.LightGray;
            if (seat == null)
                return color;

            // Branches are tried in order and the first match wins. A Type 1 seat whose flags fit
            // none of them, or a Type other than -1, 0 or 1, stays LightGray. The Accent and
            // Primary lookups throw if that resource key is missing.
            if (seat.Type == 1 && seat.Available && !seat.IsSelected && !seat.IsActive)
                color = Color.White;
            else
            if (seat.Type == 1 && !seat.Available && !seat.IsActive && !seat.IsSelected)
                color = Color.LightGray;
            else
            if (seat.Type == -1)
                color = Color.Transparent;
            else
            if (seat.Type == 1 && seat.IsActive && !seat.Available && seat.IsSelected)
                color = (Color)Prism.PrismApplicationBase.Current.Resources["Accent"];
            else
            if (seat.Type == 1 && !seat.IsActive && !seat.Available && seat.IsSelected)
                color = (Color)Prism.PrismApplicationBase.Current.Resources["Primary"];
            else
            if (seat.Type == 0)
                color = Color.Transparent;

            return color;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Color c = (Color)value;
            // Only Available and IsSelected are ever set. Any other colour, such as Transparent or
            // Primary, returns a Seat with default values.
            Seat seat = new Seat();
            if (c == Color.White)
                seat.Available = true;
            else if (c == Color.LightGray)
                seat.Available = false;
            else if (c == (Color)Prism.PrismApplicationBase.Current.Resources["Accent"])
            {
                seat.Available = true;
                seat.IsSelected = true;
            }

            return seat;
        }
    }
}
