/*
 * Translates a travel class name from the service into its Indonesian label.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace TordaVia.Converters
{
    public class ClassesTranslationConverter : IValueConverter
    {
        /// <summary>
        /// Matching ignores case and outer spaces, so " ECONOMY " gives "Ekonomi".
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // English class names become Indonesian; any other text passes through unchanged.
            switch ((value?.ToString() ?? "").Trim().ToLower())
            {
                case "economy": return "Ekonomi";
                case "business": return "Bisnis";
                case "executive": return "Eksekutif";
                // Anything unmatched, null included, comes back as the original object, not the
                // trimmed text.
                default: return value;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
