/*
 * Same shape as ProductRespStatus, used as the status block of ProductTestimoniModel.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TordaVia.Models.Products
{
    public class TestiRespStatus
    {
        [JsonProperty("code")]
        public long Code { get; set; }

        [JsonProperty("confirm")]
        public string Confirm { get; set; }

        [JsonProperty("message")]
        public List<string> Message { get; set; }
    }
}
