/*
 * Splits a number into groups of four for display and joins the groups again on the way back.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace TordaVia.Converters
{
    public class CardNumberSplitConverter : IValueConverter
    {
        /// <summary>
        /// The lookahead (?!$) keeps a space off the end when the length is a multiple of four, so
        /// "12345678" gives "1234 5678".
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Groups the number in fours like a card, e.g. "8808123456789" gives
            // "8808 1234 5678 9". Null gives "".
            return Regex.Replace(value?.ToString() ?? "", ".{4}(?!$)", "$0 ");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as string)?.Replace(" ", "");
        }
    }
}
