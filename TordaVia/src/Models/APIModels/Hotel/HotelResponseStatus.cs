/*
 * Status block of hotel API responses: a numeric code, a confirm string and a list of message
 * lines.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TordaVia.Models.APIModels.Hotel
{
    public class HotelResponseStatus
    {
        [JsonProperty("code")]
        public long Code { get; set; }

        [JsonProperty("confirm")]
        public string Confirm { get; set; }

        [JsonProperty("message")]
        public List<string> Message { get; set; }
    }
}
