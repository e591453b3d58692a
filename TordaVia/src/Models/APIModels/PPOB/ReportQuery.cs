/*
 * Request body for a PPOB report query, with dates passed as plain strings. No date format is
 * enforced here.
 */
using Newtonsoft.Json;

namespace TordaVia.Models.APIModels.PPOB
{
    public class ReportQuery
    {
        [JsonProperty("client_id")]
        public string ClientId { get; set; }

        [JsonProperty("start_date")]
        public string StartDate { get; set; }

        [JsonProperty("end_date")]
        public string EndDate { get; set; }

        /// <summary>
        /// NullValueHandling.Ignore drops the "status" key entirely when Status is null. The other
        /// null fields are still written as JSON null.
        /// </summary>
        [JsonProperty("status", NullValueHandling = NullValueHandling.Ignore)]
        public string Status { get; set; }
    }
}
