/*
 * Formats a shipping cost for display. -1 shows a dash, and zero or any other value below one
 * shows a free-shipping promo label. Positive amounts get an "IDR " prefix on the id-ID currency
 * number with its "Rp" symbol removed.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace TordaVia.Converters
{
     class RupiahFreeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            long lonValue = System.Convert.ToInt64(value);
            if (lonValue == -1) return "-";

		// Comes after the -1 test, so -1 still shows a dash rather than the promo label.
		if(lonValue < 1)
			return "GRATIS ONGKIR (PROMO)";

		string val = lonValue.ToString("C", System.Globalization.CultureInfo.GetCultureInfo("id-ID"));

		return ("IDR " + val.ToLower().Replace("rp", ""));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Same as RupiahFormatConverter's ConvertBack: non-long values format as 0.
            return (value is long? (long)value : 0L).ToString("C", System.Globalization.CultureInfo.GetCultureInfo("id-ID")).ToLower().Replace("rp", "");
        }
    }
}
