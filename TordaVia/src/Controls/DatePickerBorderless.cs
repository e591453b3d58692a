using Xamarin.Forms;

namespace TordaVia.Controls
{
    /// <summary>
    /// A DatePicker with a placeholder text, which the platform renderer shows until a date is
    /// picked.
    /// </summary>
    public class DatePickerBorderless : DatePicker
    {
        public static readonly BindableProperty PlaceholderProperty =
            BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(DatePickerBorderless), null);

        public string Placeholder
        {
            get { return (string)GetValue(PlaceholderProperty); }
            set { SetValue(PlaceholderProperty, value); }
        }
    }
}
