using TordaVia.Models.Train;
using Prism;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace TordaVia.Converters.Train
{
    public class TrainPassengerColorConverter : IValueConverter
    {
        /// <summary>
        /// Converts a traveler's selection state into a display color
        /// </summary>
        /// <param name="value">The value to be converted</param>
        /// <param name="targetType">The target type of the value</param>
        /// <param name="parameter">Not used</param>
        /// <param name="culture">The culture settings</param>
        /// <returns>The color corresponding to the traveler's selection state</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null is shown as Primary, the same as an unselected traveller. A value that is not a
            // TravelerSeat throws InvalidCastException.
            TravelerSeat trav = (TravelerSeat)value;
            if (trav == null)
                return (Color)Prism.PrismApplicationBase.Current.Resources["Primary"];
            return trav.IsSelected ? (Color)Prism.PrismApplicationBase.Current.Resources["Accent"] : (Color)Prism.PrismApplicationBase.Current.Resources["Primary"];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Color c = (Color)value;
            // Every colour except Gray, including both Primary and Accent, maps back to IsSelected
            // = true.
            return new TravelerSeat { IsSelected = c != Color.Gray };
        }
    }
}
