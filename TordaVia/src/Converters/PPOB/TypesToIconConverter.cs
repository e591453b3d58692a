/*
 * Binds a transaction type to an icon image loaded by file name, one file per listed type;
 * ConvertBack returns Pulsa for any input.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using static TordaVia.Models.PPOB.PPOBTransaction;

namespace TordaVia.Converters.PPOB
{
    public class TypesToIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Value must be a boxed Types; null throws on unboxing.
            Types type = (Types)value;
            // The pulsa/data icon doubles as the default, so an unlisted type shows the same image
            // as Pulsa.
            ImageSource icon = ImageSource.FromFile("ic_ppob_pulsadata.png");

            switch (type)
            {
                case Types.Pulsa:
                    icon = ImageSource.FromFile("ic_ppob_pulsadata.png");
                    break;
                case Types.Listrik:
                    icon = ImageSource.FromFile("ic_ppob_listrik.png");
                    break;
                case Types.BPJS:
                    icon = ImageSource.FromFile("ic_ppob_bpjs.png");
                    break;
                case Types.PAM:
                    icon = ImageSource.FromFile("ic_ppob_pam.png");
                    break;
                case Types.Multifinance:
                    icon = ImageSource.FromFile("ic_ppob_multifinance.png");
                    break;
                case Types.TvKabel:
                    icon = ImageSource.FromFile("ic_ppob_tvcable.png");
                    break;
            }

            return icon;
        }

        /// <summary>
        /// Icons are not mapped back: the input is ignored and Pulsa is returned.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Types.Pulsa;
        }
    }
}
