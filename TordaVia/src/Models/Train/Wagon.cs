/*
 * Maps one wagon of a seat map: its seats, a count of available seats and a label.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TordaVia.Models.Train
{
    public class Wagon
    {
        [JsonProperty("seats")]
        public List<Seat> Seats { get; set; }

        [JsonProperty("seat_available")]
        public long SeatAvailable { get; set; }

        [JsonProperty("label")]
        public string Label { get; set; }
    }
}
