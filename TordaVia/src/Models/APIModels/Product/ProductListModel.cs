/*
 * Deserialization shape for a product list response, pairing a status object with a details
 * payload.
 */
using Newtonsoft.Json;

namespace TordaVia.Models.APIModels.Product
{
    public class ProductListModel
    {
        [JsonProperty("status")]
        public ProductRespStatus Status { get; set; }

        [JsonProperty("details")]
        public ProductResDetails Details { get; set; }
    }
}
