/*
 * Models the hotel detail response: search parameters at the root and a HotelDetails payload with
 * hotel data, facilities, rooms, policies and image URLs. HotelDetails derives display image
 * variants by appending fixed query suffixes to each URL, and HotelRoom chooses between its listed
 * price and an estimation price, exposing the listed price as formatted text in PriceCoret only
 * when the estimate is lower.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace TordaVia.Models.APIModels.Hotel
{
    public class HotelDetailsRoot
    {
        [JsonProperty("selectedID")]
        public string SelectedId { get; set; }

        [JsonProperty("checkin")]
        public DateTimeOffset Checkin { get; set; }

        [JsonProperty("checkout")]
        public DateTimeOffset Checkout { get; set; }

        [JsonProperty("des")]
        public string Destination { get; set; }

        [JsonProperty("room")]
        public long Room { get; set; }

        [JsonProperty("adt")]
        public long Adult { get; set; }

        [JsonProperty("chd")]
        public long Child { get; set; }

        [JsonProperty("details")]
        public HotelDetails Details { get; set; }
        /// <summary>
        /// No JsonProperty attribute, so Newtonsoft maps a countdown key by the property name.
        /// </summary>
        public string countdown { get; set; }
    }

    public class HotelDetails
    {
        [JsonProperty("data")]
        public HotelData Data { get; set; }

        [JsonProperty("fasilitas")]
        public List<string> Fasilitas { get; set; }

        [JsonProperty("rooms")]
        public List<HotelRoom> Rooms { get; set; }

        [JsonProperty("policy")]
        public List<string> Policy { get; set; }

        [JsonProperty("images")]
        public List<string> Images { get; set; }

        /// <summary>
        /// Builds a fresh list on every read, so two reads never return the same instance; each URL
        /// yields the original plus two variants with fixed query suffixes, and a null or empty
        /// Images gives an empty list rather than null.
        /// </summary>
        public List<HotelResponsiveImage> ResponsiveImages {
            get {
                if (Images == null || Images.Count < 1)
                    return new List<HotelResponsiveImage>();
                else
                    return Images.Select(x => new HotelResponsiveImage()
                    {
                        Normal = x,
                        Small = x + "?tr=w-auto,h-300",
                        Lazy = x + "?tr=w-auto,h-42:bl-3:q-20"
                    }).ToList();
            }
        }
        /// <summary>
        /// First URL, or an empty string when Images is null or empty.
        /// </summary>
        public string FirstImage {
            get {
                if (Images == null || Images.Count <= 0)
                    return "";
                else
                    return Images.First();
            }
        }
        /// <summary>
        /// Bound by name like countdown; Newtonsoft fills it from a JSON object of string pairs.
        /// </summary>
        public Dictionary<string,string> description { get; set; }
        [JsonProperty("promo")]
        public string Promo { get; set; }
    }
    public class HotelResponsiveImage
    {
        public string Normal { get; set; }
        public string Small { get; set; }
        public string Lazy { get; set; }
    }

    public class HotelData
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("rating")]
        public string Rating { get; set; }

        [JsonProperty("rooms")]
        public string Rooms { get; set; }

        [JsonProperty("address")]
        public string Address { get; set; }
        /// <summary>
        /// String concatenation turns null parts into empty text, so missing fields leave bare
        /// separators; e.g. City null and Country "Indonesia" put ", Indonesia" on the second line
        /// after a leading space.
        /// </summary>
        public string AddressFull {
            get {
                return Address + "\n " + City + ", " + Country;
            }
        }

        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("website")]
        public object Website { get; set; }
    }

    public class HotelRoom
    {

        /// <summary>
        /// UI selection flag with no JsonIgnore, so it is also read and written under its own name
        /// during serialization.
        /// </summary>
        public bool IsSelected { get; set; }

        [JsonProperty("characteristic")]
        public string Characteristic { get; set; }

        [JsonProperty("bed")]
        public string Bed { get; set; }

        [JsonProperty("board")]
        public string Board { get; set; }

        [JsonProperty("price")]
        public double Price { get; set; }

        [JsonProperty("nta")]
        public double Nta { get; set; }

        [JsonProperty("selectedIDroom")]
        public string SelectedIDroom { get; set; }

        [JsonProperty("EstimationPrice")]
        public double EstimationPrice { get; set; }

        /// <summary>
        /// Uses EstimationPrice only when it is above 1 and below Price; e.g. Price 900000 with
        /// EstimationPrice 750000 gives 750000, while an estimate of 0 or 950000 falls back to
        /// Price.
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
        }

        /// <summary>
        /// Same condition as RealPrice: returns the original Price in id-ID currency format with
        /// the Rp symbol replaced by IDR and a space, and an empty string whenever RealPrice is
        /// just Price.
        /// </summary>
        public string PriceCoret
        {
            get
            {
                if (EstimationPrice > 1 && EstimationPrice < Price)
                {
                    return Price.ToString("C",System.Globalization.CultureInfo.GetCultureInfo("id-ID")).Replace("Rp","IDR ");
                }
                else
                    return "";
            }
        }
    }
}
