/*
 * Labels a bank account as its bank name and account number joined by a bullet. When nothing is
 * selected it shows a prompt to pick a destination account.
 */
using System;
using System.Globalization;
using TordaVia.Models.APIModels.Deposite;
using Xamarin.Forms;

namespace TordaVia.Converters
{
    public class RekToLabelConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-BankData values throw InvalidCastException.
            BankData bank = (BankData)value;
            if (bank == null)
                return "Pilih Rekening Tujuan";
            return bank.BankName + " • " + bank.Number;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // ConvertBack returns a fixed string, not an account.
            return "sampleuser";
        }
    }
}
