/*
 * Deserialization targets for the add-to-cart response: the shared status block, plus details that
 * carry the cart's total product count.
 */
using Newtonsoft.Json;

namespace TordaVia.Models.APIModels.Product
{
    public class AddToCartModel
    {
        [JsonProperty("status")]
        public ProductRespStatus Status { get; set; }

        [JsonProperty("details")]
        public AddCartDetails Details { get; set; }
    }

    public class AddCartDetails
    {
        [JsonProperty("total_product")]
        public long TotalProduct { get; set; }
    }
}
