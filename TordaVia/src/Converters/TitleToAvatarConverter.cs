/*
 * Chooses an avatar image from a traveller title, given either as text or as a number.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace TordaVia.Converters
{
    public class TitleToAvatarConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string)
            {
                // Exactly "MR" gives the male avatar; any other text, including "mr", gives the
                // female one.
                return ImageSource.FromFile(((string)value).Equals("MR") ? "ic_avatar_male.png" : "ic_avatar_female.png");
            }
            else
            {
                var val = System.Convert.ToInt32(value);
                // 0 or below gives male, exactly 100 the bill icon, and any other positive number
                // female. Non-numeric values throw in ToInt32.
                return ImageSource.FromFile(val <= 0 ? "ic_avatar_male.png" : val == 100 ? "ic_bill_paper.png": "ic_avatar_female.png");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return 0;
        }
    }
}
