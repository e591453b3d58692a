/*
 * Picks a display colour for a text by hashing it into a fixed palette of eight colours.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;

namespace TordaVia.Converters
{
    public class TextToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null becomes empty text, so it still maps to a colour.
            var colorString = value?.ToString() ?? "";

            var col = new List<Color>()
            {
                // iOS System colors. https://developer.apple.com/design/human-interface-guidelines/ios/visual-design/color/#system-colors
                Color.FromRgb(255, 59,  48),
                Color.FromRgb(255, 149, 0),
                Color.FromRgb(255, 204, 0),
                Color.FromRgb(76,  217, 100),
                Color.FromRgb(90,  200, 250),
                Color.FromRgb(0,   122, 255),
                Color.FromRgb(88,  86,  214),
                Color.FromRgb(255, 45,  85),
            };

            // The absolute hash modulo the palette size gives an index from 0 to 7; a hash of 13
            // gives 13 % 8 = 5, the sixth colour. Equal text gets the same colour only while
            // GetHashCode returns the same value for it.
            return col[Math.Abs(colorString.GetHashCode()) % col.Count];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // ConvertBack returns a fixed string, not the text.
            return "sampleuser";
        }
    }
}
