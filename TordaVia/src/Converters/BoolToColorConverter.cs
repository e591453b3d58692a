using System;
using System.Globalization;
using Xamarin.Forms;

namespace TordaVia.Converters
{
    public class BoolToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A selected item takes the app's Accent colour, anything else a light grey.
            if (value is bool b && b && Application.Current != null && Application.Current.Resources.TryGetValue("Accent", out var accent))
                return accent;
            return Color.FromHex("#CCCCCC");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return false;
        }
    }

    /// <summary>
    /// Colours the airline filter chips the same way: Accent when selected, light grey otherwise.
    /// </summary>
    public class AirlineFilterSelectionConverter : BoolToColorConverter
    {
    }
}
