/*
 * Converts text to title case using the current thread's culture.
 */
using System;
using System.Globalization;
using System.Threading;
using Xamarin.Forms;

namespace TordaVia.Converters
{
    public class TitleCaseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Lower-casing first matters because ToTitleCase leaves all-upper words unchanged;
            // "JOHN DOE" becomes "John Doe". The culture argument is not used, and null throws.
            return Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(((string)value).ToLower());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (string)value;
        }
    }
}
