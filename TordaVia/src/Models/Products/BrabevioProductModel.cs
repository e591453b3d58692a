/*
 * Top-level product response, with a status block under key status and a list of Product under key
 * details.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TordaVia.Models.Products
{
    public class BrabevioProductModel
    {
        [JsonProperty("status")]
        public ProductRespStatus Status { get; set; }

        [JsonProperty("details")]
        public List<Product> Details { get; set; }
    }
}
