/*
 * Status block shared by the issued and seat responses; Message is a list, so one reply can carry
 * several strings.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TordaVia.Models.APIModels.Train
{
    public class TrainRespStatus
    {
        [JsonProperty("code")]
        public long Code { get; set; }
        [JsonProperty("confirm")]
        public string Confirm { get; set; }
        [JsonProperty("message")]
        public List<string> Message { get; set; }
    }
}
