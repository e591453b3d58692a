using System;
using Xamarin.Forms;

namespace TordaVia.Controls
{
    /// <summary>
    /// A calendar drawn by the platform renderer, which marks SelectedDate and hands each date the
    /// user picks to Invoke.
    /// </summary>
    public class CalenderView : View
    {
        public static readonly BindableProperty SelectedDateProperty =
            BindableProperty.Create(nameof(SelectedDate), typeof(DateTime), typeof(CalenderView), DateTime.Today, BindingMode.TwoWay);

        public DateTime SelectedDate
        {
            get { return (DateTime)GetValue(SelectedDateProperty); }
            set { SetValue(SelectedDateProperty, value); }
        }

        public void Invoke(DateTime date)
        {
            SelectedDate = date;
        }
    }
}
