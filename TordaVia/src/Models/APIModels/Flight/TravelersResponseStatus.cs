/*
 * Status block for traveler responses: a numeric code, confirm text and a list of message strings.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TordaVia.Models.APIModels.Flight
{
    public class TravelersResponseStatus
    {
        [JsonProperty("code")] public long Code { get; set; }

        [JsonProperty("confirm")] public string Confirm { get; set; }

        [JsonProperty("message")] public List<string> Message { get; set; }
    }
}
