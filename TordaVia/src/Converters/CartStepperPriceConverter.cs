using System;
using System.Globalization;
using TordaVia.Models.APIModels.Product;
using Xamarin.Forms;

namespace TordaVia.Converters
{
    public class CartStepperPriceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Works the line total out from the cart line itself, because a quantity read from
            // JSON skips the setter that fills TotalPrice. E.g. 2 x 75000 gives "150.000". A
            // template's view starts without its line.
            if (!(value is ProductCart cart) || cart.ProductDetail == null)
                return null;
            return new RupiahFormatConverter().Convert(cart.ProductDetail.RealPrice * cart.Quantity, targetType, parameter, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
