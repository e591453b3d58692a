/*
 * Status block of a product response: a numeric code, a confirm string and a list of messages.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TordaVia.Models.Products
{
    public class ProductRespStatus
    {
        [JsonProperty("code")]
        public long Code { get; set; }

        [JsonProperty("confirm")]
        public string Confirm { get; set; }

        [JsonProperty("message")]
        public List<string> Message { get; set; }
    }
}
