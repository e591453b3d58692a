/*
 * Shows an agenda item's 24-hour start time followed by its time zone label; any other bound value
 * gives null, and nothing converts back.
 */
using System;
using System.Globalization;
using TordaVia.Models.Academy;
using Xamarin.Forms;

namespace TordaVia.Converters
{
    public class BRABEVIOAgendaHourConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The agenda's start time with its time zone label, e.g. "19:00 WIB".
            if (!(value is BRABEVIOAgenda agenda))
                return null;
            // Trim drops the trailing space when TzLabel is null or empty, so such an agenda shows
            // just "19:00".
            return (agenda.Date.ToString("HH:mm") + " " + agenda.TzLabel).Trim();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
