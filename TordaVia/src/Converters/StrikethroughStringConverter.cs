/*
 * Renders text as struck through by placing a combining stroke mark after every character.
 * Converting back removes those marks again.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace TordaVia.Converters
{
    public class StrikethroughStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-string values throw InvalidCastException, and null fails on Length in the
            // helper.
            return ConvertToStrikethrough((string)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Removes every copy of the mark, so text that carried its own marks loses them too.
            return ((string)value).Replace("̶", "");
        }

        private string ConvertToStrikethrough(string stringToChange)
        {
            string result = "";
            string text = stringToChange;
            for (int i = 0; i < text.Length; i++)
            {
                char character = text[i];
                // The mark combines with the character before it; e.g. "ab" becomes four chars: a,
                // mark, b, mark.
                result += String.Format("{0}̶", character);
            }
            return result;
        }
    }
}
