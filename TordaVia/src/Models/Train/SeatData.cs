/*
 * Maps a seat map response: the wagons with their seats, a wagon count, an error code, a class and
 * a success flag.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TordaVia.Models.Train
{
    public class SeatData
    {
        [JsonProperty("wagons")]
        public List<Wagon> Wagons { get; set; }

        [JsonProperty("wagon_count")]
        public long WagonCount { get; set; }

        [JsonProperty("error_code")]
        public long ErrorCode { get; set; }

        [JsonProperty("class")]
        public string Class { get; set; }

        [JsonProperty("success")]
        public bool Success { get; set; }
    }
}
