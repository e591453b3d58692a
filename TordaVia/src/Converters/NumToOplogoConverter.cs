/*
 * Picks an operator logo image file name for a phone number string, using the same ordered prefix
 * patterns as the operator-name converter. Numbers in international 628 form are first rewritten
 * to local 08 form. The five digits after the leading zero are then matched against each operator
 * in turn. Any number that cannot be matched, or is not in 0-prefixed form, gets the generic bill
 * icon.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Xamarin.Forms;
namespace TordaVia.Converters
{
    public class NumToOplogoConverter : IValueConverter
    {

        private readonly Regex re_tsel;
        private readonly Regex re_xl;
        private readonly Regex re_indosat;
        private readonly Regex re_tri;
        private readonly Regex re_axis;
        private readonly Regex re_smartfren;
        private readonly Regex re_bolt;
        private readonly Regex re_byu;

        public NumToOplogoConverter()
        {
            re_tsel = new Regex(@"^(823|852|853|851|821|822|813|812)");
            re_indosat = new Regex(@"^(815|816|858|856|857|814|855)");
            re_xl = new Regex(@"^(817|818|819|877|878|859)");
            re_tri = new Regex(@"^(897|898|899|896|895)");
            re_axis = new Regex(@"^(838|831|832|833|834)");
            // No ^ anchor: 999 or 998 anywhere in the five-digit slice matches.
            re_bolt = new Regex(@"(999|998)");
            // Checked before re_tsel because these prefixes also begin with 851.
            re_byu = new Regex(@"^(85155|85156|85157|85158)");
            re_smartfren = new Regex(@"^(881|882|883|884|885|886|887|888|889)");
            
        }

        public object Convert(object val, Type targetType, object parameter, CultureInfo culture)
        {
            String oplogo= "";

            // Direct cast: a non-string value throws InvalidCastException.
            string phoneNumber = (string)val;
            // Only a leading 628 is replaced, e.g. 6281234567890 becomes 081234567890. Numbers
            // starting with +62 or a bare 8 are left as they are and fall to the bill icon.
            phoneNumber = new Regex(@"^628").Replace(phoneNumber, "08").Trim();

            //04/12/2020 DECTECT BYU
            if (phoneNumber.Trim().StartsWith("0", StringComparison.Ordinal) && phoneNumber.Length > 5)
            {
                // e.g. 085612345678 gives 85612, which re_indosat matches through 856.
                string _brand = phoneNumber.Substring(1, 5);
                if (re_byu.Match(_brand).Success)
                    oplogo = "operator_seluler_byu.png";
                else if (re_tsel.Match(_brand).Success)
                    oplogo = "operator_seluler_tsel.png";
                else if (re_indosat.Match(_brand).Success)
                    oplogo = "operator_seluler_indosat.png";
                else if (re_xl.Match(_brand).Success)
                    oplogo = "operator_seluler_xl.png";
                else if (re_tri.Match(_brand).Success)
                    oplogo = "operator_seluler_tri.png";
                else if (re_axis.Match(_brand).Success)
                    oplogo = "operator_selular_axis.png";
                else if (re_smartfren.Match(_brand).Success)
                    oplogo = "operator_seluler_smartfren.png";
                else if (re_bolt.Match(_brand).Success)
                    oplogo = "operator_seluler_bolt.png";
                else
                    oplogo = "ic_bill_paper.png";

            }
            else
            {
                // The same fallback covers empty strings and numbers of six characters or fewer.
                oplogo = "ic_bill_paper.png";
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
