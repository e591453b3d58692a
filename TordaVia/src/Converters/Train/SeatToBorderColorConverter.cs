/*
 * Maps a train seat's Type and its Available, IsActive and IsSelected flags to a border color for
 * the seat button, and maps a color back to a new Seat. Colors are either fixed Xamarin.Forms
 * colors or the application's "Primary" and "Accent" resources. In Convert, the branches are
 * tested in order and the first match wins.
 */
using TordaVia.Models.Train;
using Prism;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace TordaVia.Converters.Train
{
    public class SeatToBorderColorConverter : IValueConverter
    {
        /// <summary>
        /// Converts a seat's set of boolean properties into a border color for the seat button
        /// </summary>
        /// <param name="value">The value to be converted</param>
        /// <param name="targetType">The target type of the value</param>
        /// <param name="parameter">Not used</param>
        /// <param name="culture">The culture settings</param>
        /// <returns>The color corresponding to the seat status</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast throws if value is some other non-null type. A null value passes the cast
            // and returns light gray.
            Seat seat = (Seat)value;
            // Light gray is also the result when no branch matches. For example, a Type 1 seat
            // that is both available and selected gets light gray.
            Color color = Color.LightGray;
            if (seat == null)
                return color;

            // A free Type 1 seat gets Primary, and Types -1 and 0 become transparent. A selected,
            // unavailable Type 1 seat gets Accent when active and Primary when not.
            if (seat.Type == 1 && seat.Available && !seat.IsSelected && !seat.IsActive)
                color = (Color)Prism.PrismApplicationBase.Current.Resources["Primary"];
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
            // Unboxing throws if value is null or not a Color.
            Color c = (Color)value;
            Seat seat = new Seat();
            // Primary gives an available seat, light gray an unavailable one, and Accent an
            // available, selected one. Any other color returns a Seat with default fields.
            if (c == (Color)Prism.PrismApplicationBase.Current.Resources["Primary"])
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
