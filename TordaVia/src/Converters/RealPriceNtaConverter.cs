/*
 * Shows a flight ticket's price in Indonesian number format. When the parameter switch is on and a
 * struck-out price is present, that price is shown instead.
 */
using System;
using System.Globalization;
using TordaVia.Models.Flight;
using Xamarin.Forms;

namespace TordaVia.Converters
{
    public class RealPriceNtaConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            FlightTicket ticket = (FlightTicket)value;
            // The parameter must be "True" or "False" text in any letter case; null or other text
            // throws.
            bool ntaSwitch = Boolean.Parse((string)parameter);
            Console.WriteLine("NTA SWITHC: " + ntaSwitch.ToString());

            if (ntaSwitch && ticket != null && !string.IsNullOrEmpty(ticket.PriceCoret))
                       return rupiahformat(ticket.PriceCoret);
           

            // A null ticket shows a placeholder instead of a price.
            if (ticket == null) return "xxx";
            return rupiahformat(ticket.Price);

        }

        private string rupiahformat(object value)
        {
            // Convert.ToInt64 also parses numeric text prices; -1 means no price and shows a dash.
            long lonValue = System.Convert.ToInt64(value);
            if (lonValue == -1) return "-";
            // Formats as id-ID currency, lower-cases it and strips the "rp" symbol, so only the
            // grouped number remains.
            return lonValue.ToString("C", System.Globalization.CultureInfo.GetCultureInfo("id-ID")).ToLower().Replace("rp", "");
            
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // ConvertBack returns a constant and does not parse the displayed price.
            return 1;
        }
    }
}
