using Newtonsoft.Json;

namespace TordaVia.Models.APIModels.Flight
{
    /// <summary>
    /// The body of the refund and rebook reports: the client and the date range (yyyy-MM-dd, or "" for all).
    /// </summary>
    public class FlightRefundReportRequestModel
    {
        public FlightRefundReportRequestModel(string clientId, string startDate, string endDate)
        {
            ClientId = clientId;
            StartDate = startDate;
            EndDate = endDate;
        }

        [JsonProperty("client_id")]
        public string ClientId { get; set; }

        [JsonProperty("start_date")]
        public string StartDate { get; set; }

        [JsonProperty("end_date")]
        public string EndDate { get; set; }
    }
}
