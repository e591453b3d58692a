/*
 * Models the train report list response and the leg, commission and station types that the
 * single-report model also uses. TrainReportModel wraps a status and a list of TrainReportDetail
 * rows. Each row has origin and destination NDetail objects and a TrainReportCommission breakdown.
 * TrainReportBooking repeats most row fields and adds a total fare, a booking ID and a barcode URL
 * getter. Apart from that getter, every class here is a plain property bag filled by
 * Newtonsoft.Json.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TordaVia.Models.APIModels.Train
{
    public class TrainReportModel
    {
        [JsonProperty("status")]
        public TrainRespStatus Status { get; set; }

        /// <summary>
        /// Holds one row per booking leg. If the details key is absent, this list stays null rather
        /// than empty.
        /// </summary>
        [JsonProperty("details")]
        public List<TrainReportDetail> Details { get; set; }
    }

    /// <summary>
    /// Close to TrainTransBooking, but it has no np, member or computed members, and Nra is a long
    /// here where TrainTransBooking uses a double. The two classes therefore cannot be swapped
    /// without checking the number types.
    /// </summary>
    public class TrainReportDetail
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

        [JsonProperty("nta")]
        public long Nta { get; set; }

        [JsonProperty("nra")]
        public long Nra { get; set; }

        [JsonProperty("pr")]
        public long Pr { get; set; }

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
    }

    /// <summary>
    /// Commission figures for one leg. Np is bound as a string here, while TrainTransBooking.Np is
    /// a double, so its value is not used in arithmetic without first being parsed.
    /// </summary>
    public class TrainReportCommission
    {
        [JsonProperty("nra")]
        public double Nra { get; set; }

        [JsonProperty("np")]
        public string Np { get; set; }

        [JsonProperty("pusat")]
        public long Pusat { get; set; }

        [JsonProperty("nrc")]
        public long Nrc { get; set; }

        [JsonProperty("fsb")]
        public long Fsb { get; set; }

        [JsonProperty("member")]
        public long Member { get; set; }

        [JsonProperty("share")]
        public long Share { get; set; }

        [JsonProperty("upline")]
        public long Upline { get; set; }
    }

    /// <summary>
    /// Station code, name and city. It is used for both origin_detail and destination_detail.
    /// </summary>
    public class NDetail
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }
    }
	/// <summary>
	/// Repeats a report leg's fields with no admin field, so it cannot compute a ticket price the
	/// way TrainTransBooking does.
	/// </summary>
	public class TrainReportBooking
	{
		/// <summary>
		/// TotalFare and BookingID have no JsonProperty, so Newtonsoft matches them by property
		/// name rather than by a snake_case key.
		/// </summary>
		public long TotalFare { get; set; }
		public string BookingID { get; set; }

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

		[JsonProperty("nta")]
		public long Nta { get; set; }

		[JsonProperty("nra")]
		public double Nra { get; set; }

		[JsonProperty("pr")]
		public long Pr { get; set; }

		[JsonProperty("status")]
		public string Status { get; set; }

		[JsonProperty("pnr")]
		public string Pnr { get; set; }

		/// <summary>
		/// Uses the same barcode link format as TrainTransBooking.BarcodeUrl, built from this
		/// object's own Pnr.
		/// </summary>
		public string BarcodeUrl
		{
			get
			{
				return "https://barcode.tec-it.com/barcode.ashx?data=" + Pnr + "&code=PDF417&multiplebarcodes=false&translate-esc=false&unit=Fit&dpi=96&imagetype=Png&rotation=0&color=%23000000&bgcolor=%23ffffff&qunit=Mm&quiet=0";
			}
		}
	}
}
