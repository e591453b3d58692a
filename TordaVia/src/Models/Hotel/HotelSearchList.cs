/*
 * Maps the paged hotel list response along with its sort and filter choices, and converts each
 * listed hotel into an APIModels.Hotel.HotelItem. HotelSort and HotelFilterOption notify bindings
 * when their selection flags are set, and HotelFilter reads its own state from its options.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace TordaVia.Models.Hotel
{
    public class HotelSearchListItem
    {
        public String code { get; set; }
        public String name { get; set; }
        public int rating { get; set; }
        public double price { get; set; }
        public String address { get; set; }
        public String image { get; set; }
        public String city { get; set; }
        public String country { get; set; }
        public int available { get; set; }

        /// <summary>
        /// Falls back to a fixed placeholder image address when image is null or empty.
        /// </summary>
        public String img { get {
                return String.IsNullOrEmpty(image)? "www.linkpicture.com/q/hotel_placeholder_copy.png" : image;
            } }

        /// <summary>
        /// Builds a new HotelItem on every read, so changes made to a returned object are not kept.
        /// Both prices are copied only when available is exactly 1 and are 0 otherwise, while Nta
        /// always carries the raw price as text. For example, price 500000 with available 0 gives
        /// Price 0 and Nta "500000".
        /// </summary>
        public TordaVia.Models.APIModels.Hotel.HotelItem hotel { get {
                var hotelmodel = new APIModels.Hotel.HotelItem() { available = available, Country = country, City = city, Address = address };
                hotelmodel.EstimationPrice = available == 1 ? price : 0;
                hotelmodel.Price = available == 1 ? price : 0;
                hotelmodel.SelectedId = code;
                hotelmodel.Star = rating;
                hotelmodel.Image = img;
                hotelmodel.Name = name;
                hotelmodel.Nta = price.ToString() ?? "";
                return hotelmodel;
            } }
    }

    public class HotelSearchListHotel
    {
        public int total { get; set; }
        public int per_page { get; set; }
        public int current_page { get; set; }
        public int last_page { get; set; }
        public string next_page_url { get; set; }
        public string prev_page_url { get; set; }
        public int from { get; set; }
        public int to { get; set; }
        public List<HotelSearchListItem> data { get; set; }

        /// <summary>
        /// True when next_page_url is neither null nor empty; prev_page_url and last_page are not
        /// consulted.
        /// </summary>
        public bool HasNext { get => !string.IsNullOrEmpty(next_page_url); }
    }

    public class HotelSearchListDetails
    {
        public List<HotelSearchItem> city { get; set; }
        public List<HotelSearchListItem> hotels { get; set; }
        public List<HotelSort> sort { get; set; }
        public List<HotelFilter> filter { get; set; }
        public String next { get; set; }

        public int name { get; set; }
    }

    public class HotelFilter
    {
        public String name { get; set; }
        public String type { get; set; }
        public bool multiple { get; set; }
        public List<HotelFilterOption> options { get; set; }
        public String filter_by { get; set; }
        public String min { get; set; }
        public String max { get; set; }

        /// <summary>
        /// Some option of the filter is ticked.
        /// </summary>
        public bool IsSelected => options != null && options.Any(o => o.IsChecked);
    }

    public class HotelSort : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public String name { get; set; }
        public String value { get; set; }

        /// <summary>
        /// Setting IsSelected raises PropertyChanged even when the value does not change; name and
        /// value send no notification.
        /// </summary>
        bool _isSelected;
        public bool IsSelected { 
            get => _isSelected;
            set {
                _isSelected = value;
                OnPropertyChanged();
            }
        }
    }
    public class HotelFilterOption : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public String name { get; set; }
        public int value { get; set; }
        /// <summary>
        /// Backs IsChecked, which HotelFilter.IsSelected reads across all options; each set raises
        /// PropertyChanged, even for an unchanged value.
        /// </summary>
        bool _isChecked;
        public bool IsChecked { 
            get => _isChecked;
            set
            {
                _isChecked = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Keeps only the digit characters of name, so "4 Bintang" gives "4" and a name with no
        /// digits gives an empty string; name must not be null.
        /// </summary>
        public String StarValue { 
            get {
                return new String(name.Where(c => Char.IsDigit(c)).ToArray());
            }
        }
    }

    /// <summary>
    /// Top level of the list response, which reuses the HotelSearchStatus block from the search
    /// response.
    /// </summary>
    public class HotelSearchListResult
    {
        public HotelSearchStatus status { get; set; }
        public HotelSearchListDetails details { get; set; }
    }
}
