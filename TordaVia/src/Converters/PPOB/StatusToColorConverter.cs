/*
 * Binds a transaction status to a display color: Pending gives orange, Success a green hex and
 * Failed a red hex, while ConvertBack returns Pending for any input.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using static TordaVia.Models.PPOB.PPOBTransaction;

namespace TordaVia.Converters.PPOB
{
    public class StatusToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Value must be a boxed Statuses; null throws on unboxing.
            Statuses status = (Statuses)value;
            // The orange default also covers any status value not listed below.
            Color color = Color.Orange;

            switch (status)
            {
                case Statuses.Pending:
                    color = Color.Orange;
                    break;
                case Statuses.Success:
                    color = Color.FromHex("#159B0C");
                    break;
                case Statuses.Failed:
                    color = Color.FromHex("#CD1414");
                    break;
            }

            return color;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Statuses.Pending;
        }
    }
}
