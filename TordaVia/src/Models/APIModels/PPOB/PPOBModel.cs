/*
 * Newtonsoft.Json models for several PPOB responses. PPOBModel carries a product list,
 * PPOBTransactionModel a finished transaction with its token-style detail, and
 * IndosatComGetNominal a set of nominal options, all sharing the PStatus block. PProduct also
 * carries UI state for a selectable list, from which it derives an enabled flag and a check-box
 * image. Several fields have different types from their counterparts in PPOBDetailModel.cs, so the
 * two sets of classes are not interchangeable.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace TordaVia.Models.APIModels.PPOB
{
    public class PPOBModel
    {
        [JsonProperty("status")]
        public PStatus Status { get; set; }

        [JsonProperty("details")]
        public List<PProduct> Details { get; set; }
    }

    public class PPOBTransactionModel
    {
        [JsonProperty("status")]
        public PStatus Status { get; set; }

        [JsonProperty("details")]
        public PPDetails Details { get; set; }
    }


    public class PPDetails
    {
        [JsonProperty("transaction")]
        public PPTransaction Transaction { get; set; }

        [JsonProperty("detail_transaction")]
        public PPDetailTransaction DetailTransaction { get; set; }
    }

    /// <summary>
    /// Token-sale fields such as Kwh, RpToken, Ppn, Ppj, Materai and Token are strings. Only
    /// Nominal and Admin are numeric, so the other fields are shown as they arrive.
    /// </summary>
    public class PPDetailTransaction
    {
        [JsonProperty("customer_name")]
        public string CustomerName { get; set; }

        [JsonProperty("kwh")]
        public string Kwh { get; set; }

        [JsonProperty("golongan_daya")]
        public string GolonganDaya { get; set; }

        [JsonProperty("nominal")]
        public long Nominal { get; set; }

        [JsonProperty("rp_token")]
        public string RpToken { get; set; }

        [JsonProperty("admin")]
        public long Admin { get; set; }

        [JsonProperty("ppn")]
        public string Ppn { get; set; }

        [JsonProperty("ppj")]
        public string Ppj { get; set; }

        [JsonProperty("materai")]
        public string Materai { get; set; }

        [JsonProperty("token")]
        public string Token { get; set; }

        [JsonProperty("reff")]
        public string Reff { get; set; }

        [JsonProperty("ppob_transaction_id")]
        public long PpobTransactionId { get; set; }

        [JsonProperty("updated_at")]
        public DateTimeOffset UpdatedAt { get; set; }

        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }

        [JsonProperty("id")]
        public long Id { get; set; }
    }

    public class PPTransaction
    {

        [JsonProperty("number")]
        public string Number { get; set; }

        /// <summary>
        /// Service is a string here but a long in PPOBDetailsTransactions, and Nra is a string here
        /// but a double there.
        /// </summary>
        [JsonProperty("service")]
        public string Service { get; set; }

        [JsonProperty("pr")]
        public long Pr { get; set; }

        [JsonProperty("paxpaid")]
        public long Paxpaid { get; set; }

        [JsonProperty("markup")]
        public long Markup { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("device")]
        public string Device { get; set; }

        [JsonProperty("updated_at")]
        public DateTimeOffset UpdatedAt { get; set; }

        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }

        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("nta")]
        public long Nta { get; set; }

        [JsonProperty("nra")]
        public string Nra { get; set; }

        [JsonProperty("product_name")]
        public string ProductName { get; set; }

        [JsonProperty("commission")]
        public PPCommission Commission { get; set; }

        [JsonProperty("sip_service")]
        public PPSipService SipService { get; set; }
    }

    /// <summary>
    /// Nra and Np are double, but the other shares are long. A fractional value in a long field
    /// fails deserialization.
    /// </summary>
    public class PPCommission
    {
        [JsonProperty("nra")]
        public double Nra { get; set; }

        [JsonProperty("pusat")]
        public long Pusat { get; set; }

        [JsonProperty("nrc")]
        public long Nrc { get; set; }

        [JsonProperty("np")]
        public double Np { get; set; }

        [JsonProperty("fsb")]
        public long Fsb { get; set; }

        [JsonProperty("member")]
        public long Member { get; set; }

        [JsonProperty("upline")]
        public long Upline { get; set; }

        [JsonProperty("share")]
        public long Share { get; set; }
    }

    public class PPSipService
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }
    }

    public class IndosatComGetNominal
    {
        [JsonProperty("status")]
        public PStatus Status { get; set; }

        [JsonProperty("details")]
        public IndosatComDetails Details { get; set; }
    }

    public class IndosatComDetails
    {
        /// <summary>
        /// These lowercase properties have no JsonProperty attributes, so they bind by name.
        /// Newtonsoft's default name matching ignores case.
        /// </summary>
        public string phone { get; set; }
        public bool status { get; set; }
        public string message { get; set; }
        public List<IndosatComNominal> nominal { get; set; }
    }

    public class IndosatComNominal
    {
        public int id { get; set; }
        public string name { get; set; }
        public string code { get; set; }
        /// <summary>
        /// Typed as object, so it accepts null, a number or a string, whichever kind the JSON
        /// sends.
        /// </summary>
        public object supplier_id { get; set; }
        public string type { get; set; }
        public int position { get; set; }
        public string url_image { get; set; }
    }

    public class PProduct
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// Mapped from "stat", not "status".
        /// </summary>
        [JsonProperty("stat")]
        public long Status { get; set; }

        /// <summary>
        /// Only a stat of exactly 1 counts as enabled. A value of 0, 2 or any other number disables
        /// the product.
        /// </summary>
        public bool IsEnable { get { return Status == 1; } }

        /// <summary>
        /// Client-only flag, skipped in both directions by Newtonsoft.
        /// </summary>
        [JsonIgnore]
        public bool IsNew { get; set; }

        /// <summary>
        /// Has no JsonIgnore, unlike IsNew, so it is written on serialization and read back if the
        /// JSON has the key.
        /// </summary>
        public bool IsSelected { get; set; }

        /// <summary>
        /// Built fresh on each get from IsSelected. The class raises no property-change events, so
        /// a bound view picks up a new image only when it reads Thumb again.
        /// </summary>
        public ImageSource Thumb
        {
            get
            {
                if (IsSelected) return ImageSource.FromFile("icon_check_fill.png");
                return ImageSource.FromFile("icon_check_null.png");
            }
        }

    }

    public class PStatus
    {
        [JsonProperty("code")]
        public long Code { get; set; }

        [JsonProperty("confirm")]
        public string Confirm { get; set; }

        [JsonProperty("message")]
        public List<string> Message { get; set; }
    }
}
