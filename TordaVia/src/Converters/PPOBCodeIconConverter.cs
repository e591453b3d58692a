/*
 * Turns a PPOB product category code into an icon image source loaded from a bundled file. Codes
 * are compared exactly and case-sensitively, and both PRA and PAS share the electricity icon. Any
 * code not listed, including null, keeps the placeholder icon set before the switch.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace TordaVia.Converters
{
    public class PPOBCodeIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Direct cast: a non-string value throws InvalidCastException; null passes and matches
            // no case.
            string what = (string)value;
            // Default for unknown codes; e.g. a lower-case "pra" stays on this icon.
            string iconSource = "ic_ppob_null.png";
            switch (what)
            {
                case "PRA":
                    iconSource = "ic_ppob_electric.png";
                    break;
                case "PAS":
                    iconSource = "ic_ppob_electric.png";
                    break;
                case "TLP":
                    iconSource = "ic_ppob_tel.png";
                    break;
                case "NET":
                    iconSource = "ic_ppob_inet.png";
                    break;
                case "TVK":
                    iconSource = "ic_ppob_tv.png";
                    break;
                case "MFN":
                    iconSource = "ic_ppob_wallet.png";
                    break;
                case "PAM":
                    iconSource = "ic_ppob_pam.png";
                    break;
                case "INS":
                    iconSource = "ic_ppob_protect.png";
                    break;
                case "GAME":
                    iconSource = "ic_ppob_game.png";
                    break;
                case "PPDA":
                    iconSource = "ic_ppob_phone.png";
                    break;
            }

            // ImageSource.FromFile resolves the name against the platform's bundled image
            // resources.
            return ImageSource.FromFile(iconSource);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // ConvertBack always yields "GAME", whatever the icon.
            return "GAME";
        }
    }
}
