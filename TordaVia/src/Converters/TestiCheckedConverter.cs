/*
 * Holds three converters for testimony items. One chooses a filled or empty check icon from an
 * item's Checked flag. The other two return opposite booleans for whether a ProductTestimoni has a
 * YouTube video id, so video and non-video layouts can be toggled in pairs.
 */
using System;
using System.Globalization;
using TordaVia.Models.Academy;
using TordaVia.Models.Products;
using Xamarin.Forms;

namespace TordaVia.Converters
{
    public class TestiCheckedConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool param = false;
            // Only ProductTestimoni and Motivasi are read for a Checked flag; any other value,
            // including null, gets the empty check icon.
            if (value is ProductTestimoni)
            {
                param = ((ProductTestimoni)value).Checked;
            }
            else if (value is Motivasi)
            {
                param = ((Motivasi)value).Checked;
            }
            else return ImageSource.FromFile("icon_check_null.png");

            if (param)
                return ImageSource.FromFile("icon_check_fill.png");

            return ImageSource.FromFile("icon_check_null.png");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // ConvertBack always reports unchecked.
            return false;
        }
    }

    public class TestiTypeConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            // Direct cast: values of another type throw InvalidCastException, while null gives
            // false.
            ProductTestimoni obj = (ProductTestimoni)value;
            return obj != null && !string.IsNullOrEmpty(obj.YoutubeVideoId);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // ConvertBack returns a fresh empty item, not the bound one.
            return new ProductTestimoni();
        }
    }

    public class TestiTypeNegConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            ProductTestimoni obj = (ProductTestimoni)value;
            // Exact negation of TestiTypeConverter, so null or a missing video id gives true.
            return obj == null || string.IsNullOrEmpty(obj.YoutubeVideoId);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return new ProductTestimoni();
        }
    }
}
