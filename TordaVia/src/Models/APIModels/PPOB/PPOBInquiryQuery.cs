/*
 * Request body for a PPOB inquiry: four string fields sent under snake_case keys. Null fields are
 * written as JSON null under Newtonsoft's default settings.
 */
using Newtonsoft.Json;

namespace TordaVia.Models.APIModels.PPOB
{
    public class PPOBInquiryQuery
    {
        [JsonProperty("client_id")]
        public string ClientId { get; set; }

        [JsonProperty("service_id")]
        public string ServiceId { get; set; }

        [JsonProperty("product_id")]
        public string ProductId { get; set; }

        [JsonProperty("number")]
        public string Number { get; set; }
    }

}
