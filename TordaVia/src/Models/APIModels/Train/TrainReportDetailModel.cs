/*
 * Describes the JSON returned for one train transaction report, for deserialization with
 * Newtonsoft.Json. TrainReportDetailModel holds a status and a details object, whose transactions
 * object carries the header figures, a list of bookings, the passengers and the buyer. Each stored
 * property is bound to a snake_case key by JsonProperty. A few get-only properties compute display
 * values from other fields: a round-trip flag, a ticket price without the admin fee, a barcode
 * image URL and a buyer label. These getters read deserialized fields, so they only give useful
 * results after the object has been populated.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TordaVia.Models.APIModels.Train
{
    public class TrainReportDetailModel
    {
        [JsonProperty("status")]
        public TrainRespStatus Status { get; set; }

        [JsonProperty("details")]
        public ReportDetails Details { get; set; }
    }

    public class ReportDetails
    {
        [JsonProperty("transactions")]
        public ReportTransactions Transactions { get; set; }
    }

    /// <summary>
    /// The single transaction under details. The transactions key maps to one object here, not to
    /// an array.
    /// </summary>
    public class ReportTransactions
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }

        [JsonProperty("updated_at")]
        public DateTimeOffset UpdatedAt { get; set; }

        [JsonProperty("user_id")]
        public long UserId { get; set; }

        [JsonProperty("buyer_id")]
        public long BuyerId { get; set; }

        [JsonProperty("trip_type_id")]
        public string TripTypeId { get; set; }

        /// <summary>
        /// Compares the lower-cased TripTypeId with "r", so "R" and "r" both give true and any
        /// other value gives false. TripTypeId must not be null when this is read, since ToLower is
        /// called on it directly. The property has no setter, so a deserializer cannot fill it, and
        /// it always reflects the current TripTypeId.
        /// </summary>
        public bool IsRoundTrip
        {
            get { return TripTypeId.ToLower() == "r"; }
        }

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

        /// <summary>
        /// Typed as object, so whatever the deleted_at token holds is kept without conversion,
        /// including null.
        /// </summary>
        [JsonProperty("deleted_at")]
        public object DeletedAt { get; set; }

        /// <summary>
        /// Each entry is one booking of the transaction. Its DepartReturnId separates the legs, and
        /// its TrainTransactionId refers back to this transaction's Id.
        /// </summary>
        [JsonProperty("bookings")]
        public List<TrainTransBooking> Bookings { get; set; }

        [JsonProperty("passengers")]
        public List<TrainPassenger> Passengers { get; set; }

        [JsonProperty("buyer")]
        public ReportTransBuyer Buyer { get; set; }
    }

    /// <summary>
    /// An account record with a deposit, points and upline fields. Deposit is bound as a string
    /// while Point is a number, so the two are read differently from the JSON.
    /// </summary>
    public class TrainCurrentUser
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("username")]
        public string Username { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("role")]
        public string Role { get; set; }

        [JsonProperty("deposit")]
        public string Deposit { get; set; }

        [JsonProperty("point")]
        public long Point { get; set; }

        [JsonProperty("gender")]
        public string Gender { get; set; }

        [JsonProperty("birth_date")]
        public DateTimeOffset BirthDate { get; set; }

        [JsonProperty("actived")]
        public long Actived { get; set; }

        [JsonProperty("suspended")]
        public long Suspended { get; set; }

        [JsonProperty("upline")]
        public long Upline { get; set; }

        [JsonProperty("created_by")]
        public long CreatedBy { get; set; }

        [JsonProperty("login_status")]
        public long LoginStatus { get; set; }

        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }

        [JsonProperty("updated_at")]
        public DateTimeOffset UpdatedAt { get; set; }

        [JsonProperty("type_user_id")]
        public long TypeUserId { get; set; }

        [JsonProperty("subagent_configuration")]
        public object SubagentConfiguration { get; set; }
    }

    public class TrainTransBooking
    {
        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }

        [JsonProperty("updated_at")]
        public DateTimeOffset UpdatedAt { get; set; }

        [JsonProperty("train_transaction_id")]
        public long TrainTransactionId { get; set; }

        [JsonProperty("depart_return_id")]
        public string DepartReturnId { get; set; }

        [JsonProperty("origin")]
        public string Origin { get; set; }

        [JsonProperty("destination")]
        public string Destination { get; set; }

        [JsonProperty("train_name")]
        public string TrainName { get; set; }

        [JsonProperty("train_number")]
        public string TrainNumber { get; set; }

        [JsonProperty("class")]
        public string Class { get; set; }

        [JsonProperty("subclass")]
        public string Subclass { get; set; }

        [JsonProperty("etd")]
        public DateTimeOffset Etd { get; set; }

        [JsonProperty("eta")]
        public DateTimeOffset Eta { get; set; }

        [JsonProperty("paxpaid")]
        public long Paxpaid { get; set; }

        /// <summary>
        /// Derived from Paxpaid minus Admin, so Admin must already be deserialized for a correct
        /// value. For example, Paxpaid 150000 and Admin 7500 give 142500. JsonIgnore keeps this
        /// value out of any serialized output.
        /// </summary>
        [JsonIgnore]
        public long TicketPrice
        {
            get
            {
                return Paxpaid - Admin;
            }
        }

        [JsonProperty("nta")]
        public long Nta { get; set; }

        [JsonProperty("nra")]
        public double Nra { get; set; }

        [JsonProperty("np")]
        public double Np { get; set; }

        [JsonProperty("pr")]
        public long Pr { get; set; }

        /// <summary>
        /// This property is filled from the JSON key "member", not "fsb". TrainReportCommission
        /// keeps separate Fsb and Member values.
        /// </summary>
        [JsonProperty("member")]
        public long Fsb { get; set; }

        [JsonProperty("admin")]
        public long Admin { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("pnr")]
        public string Pnr { get; set; }

        [JsonProperty("destination_detail")]
        public NDetail DestinationDetail { get; set; }

        [JsonProperty("origin_detail")]
        public NDetail OriginDetail { get; set; }

        [JsonProperty("commission")]
        public TrainReportCommission Commission { get; set; }

        [JsonProperty("adult")]
        public long Adult { get; set; }

        [JsonProperty("child")]
        public long Child { get; set; }

        [JsonProperty("infant")]
        public long Infant { get; set; }

        /// <summary>
        /// Builds a link to an external barcode image service, with Pnr as the data parameter. It
        /// asks for a PDF417 symbol as a black-on-white PNG at 96 dpi. A null Pnr concatenates as
        /// an empty string, so the link still forms but has empty data.
        /// </summary>
        public string BarcodeUrl
        {
            get
            {
                return "https://barcode.tec-it.com/barcode.ashx?data=" + Pnr + "&code=PDF417&multiplebarcodes=false&translate-esc=false&unit=Fit&dpi=96&imagetype=Png&rotation=0&color=%23000000&bgcolor=%23ffffff&qunit=Mm&quiet=0";
            }
        }
    }

    public class ReportTransBuyer
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Joins the name and phone as "Name (Phone)". For example, Name "A" and Phone "123" give
        /// "A (123)". A null member becomes empty text, for example "A ()".
        /// </summary>
        public string NameAndPhone { get { return Name + " (" + Phone + ")"; } }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }
    }
}
