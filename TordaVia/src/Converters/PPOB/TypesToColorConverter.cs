/*
 * Binds a transaction type to an accent color from a hex code, one per listed type, with dim gray
 * as the fallback; ConvertBack returns Pulsa whatever color it receives.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using static TordaVia.Models.PPOB.PPOBTransaction;

namespace TordaVia.Converters.PPOB
{
    public class TypesToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Value must be a boxed Types; null throws on unboxing.
            Types type = (Types)value;
            // Dim gray stays only when the type matches none of the six cases below.
            Color color = Color.DimGray;

            switch (type)
            {
                case Types.Pulsa:
                    color = Color.FromHex("#03A9F4");
                    break;
                case Types.Listrik:
                    color = Color.FromHex("#F48403");
                    break;
                case Types.BPJS:
                    color = Color.FromHex("#50A971");
                    break;
                case Types.PAM:
                    color = Color.FromHex("#0595AC");
                    break;
                case Types.Multifinance:
                    color = Color.FromHex("#AC5E05");
                    break;
                case Types.TvKabel:
                    color = Color.FromHex("#E90A71");
                    break;
            }

            return color;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Color color = (Color)value;

            // Colors are not mapped back, so any Color yields Pulsa.
            return Types.Pulsa;
        }
    }
}
