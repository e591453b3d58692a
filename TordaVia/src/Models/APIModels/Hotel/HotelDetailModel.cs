using System.Collections.Generic;
using Newtonsoft.Json;

namespace TordaVia.Models.APIModels.Hotel
{
    /// <summary>
    /// Reply of /hotels/detail.
    /// </summary>
    public class HotelDetailModel
    {
        [JsonProperty("status")]
        public HotelResponseStatus Status { get; set; }

        [JsonProperty("details")]
        public HotelDetailsRoot Details { get; set; }
    }

    /// <summary>
    /// Body of the /hotels/search_hotel* replies.
    /// </summary>
    public class HotelSearchModel
    {
        [JsonProperty("status")]
        public HotelResponseStatus Status { get; set; }

        [JsonProperty("details")]
        public HotelResponseDetails Details { get; set; }
    }

    /// <summary>
    /// Reply of /hotels/reports.
    /// </summary>
    public class HotelReportModel
    {
        [JsonProperty("status")]
        public HotelResponseStatus Status { get; set; }

        /// <summary>
        /// The bookings of the period, newest first.
        /// </summary>
        [JsonProperty("details")]
        public List<HotelReportTransactions> Details { get; set; }
    }

    /// <summary>
    /// The booking made from the summary page: its id and the payment countdown ("mm:ss").
    /// </summary>
    public class HotelBookingDetails
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("countdown")]
        public string Countdown { get; set; }
    }
}
