/*
 * Json.NET fills a train passenger with departure and return seats. Computed properties turn raw
 * codes into display text: an age label from the type and a combined seat string. A separate
 * holder groups travelers with return wagon data for seat selection.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TordaVia.Models.APIModels.Train
{
    public class TrainPassenger
    {
        [JsonProperty("id")]
        public long Id { get; set; }
        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }
        [JsonProperty("updated_at")]
        public DateTimeOffset UpdatedAt { get; set; }
        [JsonProperty("train_transaction_id")]
        public long TrainTransactionId { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("type")]
        public string Type { get; set; }
        public string Ages
        {
            get
            {
                // 'adt' gives the adult label and 'chd' the child label. Every other value, null
                // included, falls to the infant label.
                switch (Type)
                {
                    case "adt":
                        return "Dewasa";
                    case "chd":
                        return "Anak";
                    default:
                        return "Bayi";
                }
            }
        }
        /// <summary>
        /// Has no JsonProperty, so it only fills from a matching property name and otherwise stays
        /// 0.
        /// </summary>
        public int Index { get; set; }
        [JsonProperty("identity_number")]
        public string IdentityNumber { get; set; }
        [JsonProperty("phone")]
        public string Phone { get; set; }
        [JsonProperty("seat")]
        public PassengerSeat Seat { get; set; }
    }

    public class PassengerSeat
    {
        [JsonProperty("departure")]
        public SeatOfTrain Departure { get; set; }
        [JsonProperty("return")]
        public SeatOfTrain Return { get; set; }
    }

    public class SeatOfTrain
    {
        [JsonProperty("wagon_code")]
        public string WagonCode { get; set; }
        [JsonProperty("wagon_number")]
        public string WagonNumber { get; set; }
        [JsonProperty("seat")]
        public string Seat { get; set; }
        public string FormatedSeat
        {
            get
            {
                // With wagon code EKS, number 2 and seat 10A this gives "EKS-2-10A". A null part
                // leaves an empty slot, as in "EKS--10A".
                return $"{WagonCode}-{WagonNumber}-{Seat}";
            }
        }
    }

    public class SeatSelectorData
    {
        public List<TordaVia.Models.Flight.FlightTraveler> Travelers { get; set; }
        public List<TordaVia.ViewModels.Train.TrainWagon> ReturnData { get; set; }
        public bool IsReturnData
        {
            get
            {
                // True even for an empty list; only null counts as no return data.
                return ReturnData != null;
            }
        }
    }
}
