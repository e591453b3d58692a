using System;
using Newtonsoft.Json;

namespace TordaVia.Models.APIModels.Hotel
{
    /// <summary>
    /// A destination: a city from the city lists, or a city, country or hotel picked by name.
    /// Kota, Negara and Type come from that pick; Type 1 hotel, 2 city, 3 country.
    /// </summary>
    public class HotelCity
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("kota")]
        public string Kota { get; set; }

        [JsonProperty("negara")]
        public string Negara { get; set; }

        [JsonProperty("type")]
        public int Type { get; set; }
    }

    /// <summary>
    /// Body of the /hotels/search_hotel* calls, also kept as JSON in the search history. The
    /// DateTime copies and Nights are rebuilt from Checkin and Checkout, so they are not written.
    /// </summary>
    public class HotelSearchQuery
    {
        [JsonProperty("city")]
        public HotelCity City { get; set; }

        [JsonProperty("des")]
        public string Des => City?.Id;

        [JsonProperty("checkin")]
        public string Checkin { get; set; }

        [JsonProperty("checkout")]
        public string Checkout { get; set; }

        [JsonProperty("room")]
        public int Room { get; set; }

        [JsonProperty("adt")]
        public int Adult { get; set; }

        [JsonProperty("chd")]
        public int Child { get; set; }

        [JsonProperty("keyword", NullValueHandling = NullValueHandling.Ignore)]
        public string Keyword { get; set; }

        [JsonProperty("next", NullValueHandling = NullValueHandling.Ignore)]
        public string Next { get; set; }

        [JsonProperty("sort_by", NullValueHandling = NullValueHandling.Ignore)]
        public string SortBy { get; set; }

        /// <summary>
        /// Sort direction, "ASC" or "DESC".
        /// </summary>
        [JsonProperty("type", NullValueHandling = NullValueHandling.Ignore)]
        public string Type { get; set; }

        [JsonIgnore]
        public int Nights { get; set; }

        [JsonIgnore]
        public DateTime CheckinDate { get; set; }

        [JsonIgnore]
        public DateTime CheckoutDate { get; set; }
    }
}
