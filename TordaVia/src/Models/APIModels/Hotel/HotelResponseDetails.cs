/*
 * Models a hotel search result page: the query echoed back, a count and next marker, and a list of
 * HotelItem entries. HotelItem implements INotifyPropertyChanged for two settable UI properties,
 * IsAvb over the integer available flag and RealPrice over the price pair, and derives display
 * strings for location, prices and thumbnail URLs from the raw JSON fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Newtonsoft.Json;

namespace TordaVia.Models.APIModels.Hotel
{
    public class HotelResponseDetails
    {
        [JsonProperty("des")]
        public string Des { get; set; }

        [JsonProperty("checkin")]
        public DateTimeOffset Checkin { get; set; }

        [JsonProperty("checkout")]
        public DateTimeOffset Checkout { get; set; }

        [JsonProperty("room")]
        public long Room { get; set; }

        [JsonProperty("adt")]
        public long Adt { get; set; }

        [JsonProperty("chd")]
        public long Chd { get; set; }

        [JsonProperty("jml")]
        public long Jml { get; set; }

        [JsonProperty("next")]
        public string Next { get; set; }

        [JsonProperty("hotels")]
        public List<HotelItem> Hotels { get; set; }
    }
    public class HotelItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        [JsonProperty("available")]
        public int available { get; set; }
        /// <summary>
        /// Only the value 1 counts as available, so 0, 2 or -1 all read as false; setting writes
        /// back 1 or 0 and raises the change for IsAvb.
        /// </summary>
        public bool IsAvb
        {
            get
            {
                return available == 1;
            }
            set
            {
                if (value == true)
                    available = 1;
                else
                    available = 0;
                OnPropertyChanged("IsAvb");
            }
        }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("address")]
        public string Address { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }
        /// <summary>
        /// The country is left off only when it equals Indonesia exactly, case-sensitive; e.g.
        /// Bandung with Indonesia gives Bandung, Penang with Malaysia gives Penang, Malaysia.
        /// </summary>
        public string CityCountry {
            get {
                return City + (Country == "Indonesia" ? "" : ", " + Country);
            }
        }

        [JsonProperty("star")]
        public int Star { get; set; }

        [JsonProperty("kurs")]
        public string Kurs { get; set; }

        [JsonProperty("price")]
        public double Price { get; set; }
        /// <summary>
        /// Read-only form of the RealPrice rule below.
        /// </summary>
        public double xRealPrice
        {
            get
            {
                if (EstimationPrice > 1 && EstimationPrice < Price)
                    return EstimationPrice;
                else
                    return Price;
            }
        }
        private double _realPrice;
        /// <summary>
        /// The getter lets the estimate win only when it is above 1 and below Price. The setter
        /// writes the same value to both fields, so afterwards neither is below the other,
        /// RealPrice equals the value and PriceCoret returns empty.
        /// </summary>
        public double RealPrice
        {
            get
            {
                if (EstimationPrice > 1 && EstimationPrice < Price)
                    return EstimationPrice;
                else
                    return Price;
            }
            set
            {
                EstimationPrice = value;
                Price = value;
                OnPropertyChanged("RealPrice");
            }
        }

        /// <summary>
        /// Original Price formatted for id-ID with Rp swapped for IDR and a space, returned only
        /// while the estimate undercuts it.
        /// </summary>
        public string PriceCoret
        {
            get
            {
                if (EstimationPrice > 1 && EstimationPrice < Price)
                {
                    return Price.ToString("C", System.Globalization.CultureInfo.GetCultureInfo("id-ID")).Replace("Rp", "IDR ");
                }
                else
                    return "";
            }
        }

        [JsonProperty("nta")]
        public string Nta { get; set; }

        [JsonProperty("image")]
        public string Image { get; set; }
        public string Thumb {
            get {
                return "https://" + Image;
            }
        }
        /// <summary>
        /// Thumb with a fixed query suffix appended; ThumbLazy below does the same with a different
        /// suffix.
        /// </summary>
        public string ThumbSmall {
            get {
                return Thumb + "?tr=w-auto,h-200";
            }
        }
        public string ThumbLazy {
            get {
                return Thumb + "?tr=w-auto,h-42:bl-3:q-50";
            }
        }

        [JsonProperty("selectedID")]
        public string SelectedId { get; set; }

        [JsonProperty("EstimationPrice")]
        public double EstimationPrice { get; set; }
    }
}
