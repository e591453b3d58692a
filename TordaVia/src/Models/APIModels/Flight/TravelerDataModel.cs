/*
 * Traveler response: a status plus details holding a passengers list, a single passenger, or both.
 * A key absent from the JSON leaves its property null.
 */
using System.Collections.Generic;
using TordaVia.Models.Flight;
using Newtonsoft.Json;

namespace TordaVia.Models.APIModels.Flight
{
    public class TravelerDataModel
    {
        [JsonProperty("status")] public TravelersResponseStatus Status { get; set; }
        [JsonProperty("details")] public TravelersResponseDetails Details { get; set; }
    }

    public class TravelersResponseDetails
    {
        [JsonProperty("passengers")] public List<MyTraveler> Passengers { get; set; }
        [JsonProperty("passenger")] public MyTraveler Passenger { get; set; }
    }
}
