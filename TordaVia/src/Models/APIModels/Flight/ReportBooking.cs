using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TordaVia.Models.APIModels.Flight
{
    /// <summary>
    /// One airline booking of a flight transaction (transactions.booking[]).
    /// </summary>
    public class ReportBooking
    {
        [JsonProperty("departure_date")]
        public DateTime DepartureDate { get; set; }

        [JsonProperty("nta")]
        public double Nta { get; set; }

        [JsonProperty("transaction_commission")]
        public TransactionCommission TransactionCommission { get; set; }

        [JsonProperty("itineraries")]
        public List<ReportItinerary> Itineraries { get; set; }
    }

    public class TransactionCommission
    {
        [JsonProperty("nrc")]
        public long Nrc { get; set; }

        [JsonProperty("member")]
        public long Member { get; set; }
    }

    /// <summary>
    /// Extra baggage bought for one passenger on one itinerary.
    /// </summary>
    public class ReportIterBag
    {
        [JsonProperty("fullname")]
        public string Fullname { get; set; }

        [JsonProperty("weight")]
        public int Weight { get; set; }
    }

    /// <summary>
    /// One leg of an updated fare (Flights[] of the fare reply), in the schedule's leg shape.
    /// </summary>
    public class FareFlight
    {
        [JsonProperty("FlightNo")]
        public string FlightNo { get; set; }

        [JsonProperty("STD")]
        public string Std { get; set; }

        [JsonProperty("STA")]
        public string Sta { get; set; }

        [JsonProperty("ETD")]
        public DateTime Etd { get; set; }

        [JsonProperty("ETA")]
        public DateTime Eta { get; set; }
    }
}
