/*
 * Builds a short passenger summary such as "2 Adult, 1 Baby" from either a ship search or a
 * passenger form, chosen by the converter parameter. Each positive count adds " count label," to a
 * builder. The result is then trimmed and its trailing comma removed.
 */
using System;
using System.Globalization;
using System.Text;
using TordaVia.Models;
using static TordaVia.Models.APIModels.Ship.ShipModel;
using TordaVia.Resources;

using Xamarin.Forms;

namespace TordaVia.Converters
{
    public class PassengerFormConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Parameter "1" selects ship searches; any other parameter, or none, means the value
            // is a PassengerForm.
            if (parameter != null && ((string)parameter).Equals("1"))
            {
                ShipScheduleSearch item = value as ShipScheduleSearch;
                StringBuilder sb = new StringBuilder();
                // Male and female adults are summed into one entry.
                if (item.AdtM > 0 || item.AdtF > 0)
                    sb.Append(string.Format(" {0} {1},", item.AdtM + item.AdtF, AppResource.FormAdult));
                if (item.Inf > 0)
                    sb.Append(string.Format(" {0} {1},", item.Inf, AppResource.FormBaby));
                // Trim drops only the leading space, so the trimmed text is one character shorter
                // than the builder, and Remove(sb.Length - 2) cuts just the final comma. E.g. " 2
                // Adult," (9 chars) trims to "2 Adult," (8), and Remove(7) gives "2 Adult". If no
                // count is positive the builder is empty, Remove gets -2 and throws
                // ArgumentOutOfRangeException.
                return sb.ToString().Trim().Remove(sb.Length - 2);
            }
            else
            {
               PassengerForm item = value as PassengerForm;
        		StringBuilder sb = new StringBuilder();
        		if (item.Adult > 0)
        			sb.Append(string.Format(" {0} {1},", item.Adult + item.AdultF, AppResource.FormAdult));
        		// The two adult checks exclude each other, so the combined adult total is written
        		// once, whether it comes from Adult, AdultF or both.
        		if (item.Adult < 1 && item.AdultF > 0)
        			sb.Append(string.Format(" {0} {1},", item.Adult + item.AdultF, AppResource.FormAdult));
        		if (item.Child > 0)
        			sb.Append(string.Format(" {0} {1},", item.Child, AppResource.FormChild));
        		if (item.Baby > 0)
        			sb.Append(string.Format(" {0} {1},", item.Baby, AppResource.FormBaby));

        		// Same trim-and-cut step as in the ship branch, with the same need for at least
        		// one positive count.
        		return sb.ToString().Trim().Remove(sb.Length - 2);
            }
            
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Hands the value back only if it is already a PassengerForm, otherwise null.
            return value as PassengerForm;
        }
    }
}
