/*
 * Describes the JSON returned for an issued train booking, deserialized with Newtonsoft.
 * TrainIssuedModel is the root: its Status uses the shared TrainRespStatus, and its Response
 * property reads the "details" key. That object holds one TrainIssuedTransaction for the whole
 * purchase and a TrainIssuedBooking whose departure and return legs share the TrainIssuedTrip
 * shape.
 */
using System;
using Newtonsoft.Json;

namespace TordaVia.Models.APIModels.Train
{
    public class TrainIssuedModel // root object
    {
        [JsonProperty("status")]
        public TrainRespStatus Status { get; set; }
        /// <summary>
        /// The C# name differs from the JSON key, so renaming the property is harmless but the
        /// attribute string must stay "details".
        /// </summary>
        [JsonProperty("details")]
        public TrainIssuedResponse Response { get; set; }
    }

    public class TrainIssuedResponse
    {
        [JsonProperty("transaction")]
        public TrainIssuedTransaction Transaction { get; set; }
        [JsonProperty("booking")]
        public TrainIssuedBooking Booking { get; set; }
    }

    public class TrainIssuedBooking // train booking model
    {
        [JsonProperty("departure")]
        public TrainIssuedTrip Departure { get; set; }
        /// <summary>
        /// If the JSON has no "return" object or it is null, this stays null, so readers must check
        /// it before use.
        /// </summary>
        [JsonProperty("return")]
        public TrainIssuedTrip Return { get; set; }
    }

    public class TrainIssuedTrip
    {
        [JsonProperty("origin")]
        public string Origin { get; set; }
        [JsonProperty("destination")]
        public string Destination { get; set; }
        [JsonProperty("paxpaid")]
        public long Paxpaid { get; set; }
        [JsonProperty("train_name")]
        public string TrainName { get; set; }
        [JsonProperty("train_number")]
        public string TrainNumber { get; set; }
        [JsonProperty("class")]
        public string Class { get; set; }
        [JsonProperty("subclass")]
        public string Subclass { get; set; }
        /// <summary>
        /// Etd and Eta are DateTimeOffset here, unlike the DateTime pair on TrainFare, so the
        /// offset carried in the JSON string is kept.
        /// </summary>
        [JsonProperty("etd")]
        public DateTimeOffset Etd { get; set; }
        [JsonProperty("eta")]
        public DateTimeOffset Eta { get; set; }
        [JsonProperty("train_transaction_id")]
        public string TrainTransactionId { get; set; }
        [JsonProperty("updated_at")]
        public DateTimeOffset UpdatedAt { get; set; }
        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }
        [JsonProperty("id")]
        public long Id { get; set; }
        /// <summary>
        /// Nta is typed as string and Nra as double, so any arithmetic on Nta needs parsing first.
        /// </summary>
        [JsonProperty("nta")]
        public string Nta { get; set; }
        [JsonProperty("nra")]
        public double Nra { get; set; }
        [JsonProperty("status")]
        public string Status { get; set; }
        [JsonProperty("pnr")]
        public string Pnr { get; set; }
    }

    public class TrainIssuedTransaction
    {
        /// <summary>
        /// This Id is a string while TrainIssuedTrip.Id is a long, so the two cannot be compared
        /// directly.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("user_id")]
        public long UserId { get; set; }
        [JsonProperty("trip_type_id")]
        public string TripTypeId { get; set; }
        [JsonProperty("sip_service_id")]
        public long SipServiceId { get; set; }
        [JsonProperty("adt")]
        public long Adt { get; set; }
        [JsonProperty("chd")]
        public long Chd { get; set; }
        [JsonProperty("inf")]
        public long Inf { get; set; }
        [JsonProperty("total_fare")]
        public long TotalFare { get; set; }
        [JsonProperty("device")]
        public string Device { get; set; }
        [JsonProperty("buyer_id")]
        public long BuyerId { get; set; }
        [JsonProperty("updated_at")]
        public DateTimeOffset UpdatedAt { get; set; }
        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }
    }
}
