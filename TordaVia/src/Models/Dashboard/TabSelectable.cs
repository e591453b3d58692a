/*
 * Selectable tab model for data binding: setting IsSelected swaps the text and background colors.
 * IsSelected, BgColor and TextColor each raise PropertyChanged, so bound views restyle.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace TordaVia.Models.Dashboard
{
    public class TabSelectable: INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get
            {
                
                return _isSelected;
            }
            // Colors are looked up in the running application's "Primary" and "Accent" resources,
            // which must exist or the lookup throws. Selected gives white text on accent, and
            // unselected gives primary text on white. Both colors are set, each with its own
            // notification, before IsSelected raises its event.
            set
            {
                _isSelected = value;
                TextColor = value ? Color.White : (Color)Prism.PrismApplicationBase.Current.Resources["Primary"];
                BgColor = value ? (Color)Prism.PrismApplicationBase.Current.Resources["Accent"]: Color.White;
                OnPropertyChanged(nameof(IsSelected));
            }
        }
        public string Title { get; set; }
        /// <summary>
        /// Photo count as text; Photos must be set before this is read.
        /// </summary>
        public string Size => Photos.Count.ToString() ?? "";
        private Color _bgColor;
        public Color BgColor{
            get
            {
                return _bgColor;
            }
            set
            {
                _bgColor = value;
                OnPropertyChanged(nameof(BgColor));
            }
        }
        private Color _textColor;
        public Color TextColor{
            get
            {
                return _textColor;
            }
            set
            {
                _textColor = value;
                OnPropertyChanged(nameof(TextColor));
            }
        }
        public List<string> Photos { get; set; }
    }
}
