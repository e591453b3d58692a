/*
 * Represents one day in a horizontal date strip: a date, an availability flag and a selection flag
 * that notifies bindings, with display colours worked out from those flags and from whether the
 * day is a Sunday. Only IsSelected raises PropertyChanged; the colour properties are recomputed on
 * each read and send no notification of their own.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Prism;
using Xamarin.Forms;

namespace TordaVia.Models
{
    public class DateHorizontal : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        bool _isSelected;
        public DateTime Date { get; set; }
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                OnPropertyChanged();
            }
        }
       
        public bool IsAvb { get; set; }

        public bool IsHoliday
        {
            get
            {
                return Date.DayOfWeek == DayOfWeek.Sunday;
            }
        }

        public Color BgColor
        {
            get
            {
                // Selection wins over availability: a selected day takes the Accent colour from
                // the running application's resources, an unselected available day a fixed hex
                // colour, and any other day white.
                return IsSelected?(Color)Prism.PrismApplicationBase.Current.Resources["Accent"]:(IsAvb?Color.FromHex("#b1fcb7"):Color.White);
            }
        }

        public Color BorderColor
        {
            get
            {
                // The holiday check comes first, so a selected Sunday keeps a red border and font
                // while its background turns to the accent colour.
                return IsHoliday ? Color.Red : (IsSelected?Color.White:Color.FromHex("#aaa"));
            }
        }

        public Color FontColor
        {
            get
            {
                return IsHoliday ? Color.Red : (IsSelected ? Color.White : Color.FromHex("#333"));
            }
        }

        public Color MonthFontColor
        {
            get
            {
                return IsSelected ? Color.White : Color.FromHex("#333");
            }
        }
    }
}
