/*
 * Top-level testimonial response, with a TestiRespStatus under status and a list of
 * ProductTestimoni under details.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TordaVia.Models.Products
{
    public class ProductTestimoniModel
    {
        [JsonProperty("status")]
        public TestiRespStatus Status { get; set; }

        [JsonProperty("details")]
        public List<ProductTestimoni> Details { get; set; }
    }
}
