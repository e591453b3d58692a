/*
 * Deserialization shape for a product detail response: a status object plus one details payload.
 */
using Newtonsoft.Json;

namespace TordaVia.Models.APIModels.Product
{
    public class GetProductDetail
    {
        [JsonProperty("status")]
        public ProductRespStatus Status { get; set; }

        [JsonProperty("details")]
        public ProductDetails Details { get; set; }
    }
}
