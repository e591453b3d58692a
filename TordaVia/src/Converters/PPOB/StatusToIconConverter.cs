/*
 * Binds a transaction status to an image loaded by file name: Pending shows the hourglass, Success
 * the check and Failed the x icon, while ConvertBack returns Pending for any input.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using static TordaVia.Models.PPOB.PPOBTransaction;

namespace TordaVia.Converters.PPOB
{
    public class StatusToIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Value must be a boxed Statuses; null throws on unboxing.
            Statuses status = (Statuses)value;
            // The hourglass default also covers any status value not listed in the switch.
            ImageSource icon = ImageSource.FromFile("ic_hourglass.png");

            switch (status)
            {
                case Statuses.Pending:
                    icon = ImageSource.FromFile("ic_hourglass.png");
                    break;
                case Statuses.Success:
                    icon = ImageSource.FromFile("icon_check.png");
                    break;
                case Statuses.Failed:
                    icon = ImageSource.FromFile("icon_x.png");
                    break;
            }

            return icon;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Statuses.Pending;
        }
    }
}
