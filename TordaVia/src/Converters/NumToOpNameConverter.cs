/*
 * Maps a pulsa report entry to a mobile operator name, using the prefix of its phone number. If no
 * prefix matches, it falls back to the entry's product name. The constructor builds one prefix
 * pattern per operator once, and Convert tests them in a fixed order against the five digits after
 * the leading zero. The five-digit By.U prefixes are tried first because each also begins with
 * 851, which the TELKOMSEL pattern would claim.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using TordaVia.Models.APIModels.PPOB;
using Xamarin.Forms;
namespace TordaVia.Converters
{
    public class NumToOpNameConverter : IValueConverter
    {

        /// <summary>
        /// Most patterns are anchored with ^, so they match only at the start of the five-digit
        /// slice.
        /// </summary>
        private readonly Regex re_tsel;
        private readonly Regex re_xl;
        private readonly Regex re_indosat;
        private readonly Regex re_tri;
        private readonly Regex re_axis;
        private readonly Regex re_smartfren;
        private readonly Regex re_bolt;
        private readonly Regex re_byu;

        public NumToOpNameConverter()
        {
            re_tsel = new Regex(@"^(823|852|853|851|821|822|813|812)");
            re_indosat = new Regex(@"^(815|816|858|856|857|814|855)");
            re_xl = new Regex(@"^(817|818|819|877|878|859)");
            re_tri = new Regex(@"^(897|898|899|896|895)");
            re_axis = new Regex(@"^(838|831|832|833|834)");
            // This pattern has no ^ anchor, so 999 or 998 anywhere in the five digits matches; it
            // is tested last of all.
            re_bolt = new Regex(@"(999|998)");
            // 85155 also begins with 851, which re_tsel matches, so this pattern has to be checked
            // before re_tsel.
            re_byu = new Regex(@"^(85155|85156|85157|85158)");
            re_smartfren = new Regex(@"^(881|882|883|884|885|886|887|888|889)");
            
        }

        public object Convert(object val, Type targetType, object parameter, CultureInfo culture)
        {
            String oplogo= "";

            // Direct cast: a value of another type throws InvalidCastException, and a null value
            // fails on the Number access.
            PulsaReportDetail item = (PulsaReportDetail)val;

            //04/12/2020 DECTECT BYU
            if (item.Number.Trim().StartsWith("0", StringComparison.Ordinal) && item.Number.Length > 5)
            {
                // Skips the leading zero; e.g. 081234567890 gives 81234, which re_tsel matches
                // through 812. The length check keeps Substring(1, 5) in range.
                string _brand = item.Number.Substring(1, 5);
                if (re_byu.Match(_brand).Success)
                    oplogo = "By.U";
                else if (re_tsel.Match(_brand).Success)
                    oplogo = "TELKOMSEL";
                else if (re_indosat.Match(_brand).Success)
                    oplogo = "INDOSAT";
                else if (re_xl.Match(_brand).Success)
                    oplogo = "XL";
                else if (re_tri.Match(_brand).Success)
                    oplogo = "TRI";
                else if (re_axis.Match(_brand).Success)
                    oplogo = "AXIS";
                else if (re_smartfren.Match(_brand).Success)
                    oplogo = "SMARTFREN";
                else if (re_bolt.Match(_brand).Success)
                    oplogo = "BOLT";
                else
                    oplogo = item.ProductName;

            }
            else
            {
                // Numbers not in local 0-prefixed form, or too short to slice, show the product
                // name.
                oplogo = item.ProductName;
            }

            return oplogo;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // ConvertBack ignores its input and returns a fixed sample number.
            return "081234567890";
        }
        
    }
}
