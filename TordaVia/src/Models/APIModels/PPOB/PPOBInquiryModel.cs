/*
 * Newtonsoft.Json classes for a PPOB bill inquiry response: a shared PStatus block plus one
 * details object describing the bill. Most amounts are long, but Tarif, BillQty, Nra and
 * DepositBalance arrive as strings. One computed property derives a net amount from two of the
 * mapped fields.
 */
using Newtonsoft.Json;

namespace TordaVia.Models.APIModels.PPOB
{
    public class PPOBInquiryModel
    {

        [JsonProperty("status")]
        public PStatus Status { get; set; }

        [JsonProperty("details")]
        public InquiryDetails Details { get; set; }
    }

    public class InquiryDetails
    {
        [JsonProperty("noid")]
        public string Noid { get; set; }

        [JsonProperty("nama")]
        public string Nama { get; set; }

        [JsonProperty("tarif")]
        public string Tarif { get; set; }

        [JsonProperty("bill_qty")]
        public string BillQty { get; set; }

        [JsonProperty("periode")]
        public string Periode { get; set; }

        [JsonProperty("nominal")]
        public long Nominal { get; set; }

        [JsonProperty("admin")]
        public long Admin { get; set; }

        [JsonProperty("nra")]
        public string Nra { get; set; }

        [JsonProperty("product")]
        public string Product { get; set; }

        [JsonProperty("price")]
        public long Price { get; set; }

        [JsonProperty("commission")]
        public long Commission { get; set; }

        [JsonProperty("nrc")]
        public long Nrc { get; set; }

        [JsonProperty("np")]
        public double Np { get; set; }

        /// <summary>
        /// Has no setter and no JsonProperty, so it is never read from JSON, but Newtonsoft writes
        /// it out when the object is serialized. The long difference is widened to double, for
        /// example TotalAmount 52500 minus Commission 2000 gives 50500.0.
        /// </summary>
        public double Nta { get { return TotalAmount - Commission; } }

        [JsonProperty("total_amount")]
        public long TotalAmount { get; set; }

        [JsonProperty("inquiry_id")]
        public string InquiryId { get; set; }

        [JsonProperty("deposit_balance")]
        public string DepositBalance { get; set; }
    }
}
