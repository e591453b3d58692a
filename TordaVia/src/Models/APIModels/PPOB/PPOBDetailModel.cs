/*
 * Newtonsoft.Json classes that map the JSON for one PPOB transaction's detail. The root holds a
 * status block and a "details" object, which wraps a single "transactions" object. That object
 * carries the amounts, timestamps, a free-form "detail" map, a nested commission breakdown and the
 * service it belongs to. The classes hold no logic and have no checks, so any shape rules come
 * only from the JSON attributes and the property types.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace TordaVia.Models.APIModels.PPOB
{
    public class PpobDetailModel
    {
        [JsonProperty("status")]
        public PPOBDetailModelStatus Status { get; set; }

        [JsonProperty("details")]
        public PPOBDetailDetails Details { get; set; }
    }

    public class PPOBDetailDetails
    {
        [JsonProperty("transactions")]
        public PPOBDetailsTransactions Transactions { get; set; }
    }

    public class PPOBDetailsTransactions
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("service")]
        public long Service { get; set; }

        [JsonProperty("number")]
        public string Number { get; set; }

        /// <summary>
        /// Marked JsonIgnore, so it is never filled from the response and is left out when
        /// serialized. It stays null unless code sets it after deserializing.
        /// </summary>
        [JsonIgnore]
        public string Logo { get; set; }

        [JsonProperty("qty")]
        public long Qty { get; set; }

        [JsonProperty("nta")]
        public long Nta { get; set; }

        /// <summary>
        /// Nra is a double here, while the other money fields in this class are long. A fractional
        /// value in the JSON is kept here but would fail to fit a long field.
        /// </summary>
        [JsonProperty("nra")]
        public double Nra { get; set; }

        [JsonProperty("pr")]
        public long Pr { get; set; }

        [JsonProperty("paxpaid")]
        public long Paxpaid { get; set; }

        [JsonProperty("nta_member")]
        public long NtaMember { get; set; }

        [JsonProperty("markup")]
        public long Markup { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        /// <summary>
        /// DateTimeOffset is not nullable. A missing key leaves the default value, and a JSON null
        /// makes Newtonsoft's deserialization fail.
        /// </summary>
        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }

        [JsonProperty("updated_at")]
        public DateTimeOffset UpdatedAt { get; set; }

        [JsonProperty("device")]
        public string Device { get; set; }

        [JsonProperty("on_check")]
        public long OnCheck { get; set; }

        /// <summary>
        /// The keys vary by product. With Newtonsoft's defaults, nested objects arrive as JObject,
        /// arrays as JArray and plain values as long, double, string or bool, so readers must check
        /// the type before casting.
        /// </summary>
        [JsonProperty("detail")]
        public Dictionary<string, object> Detail { get; set; }

        [JsonProperty("product_name")]
        public string ProductName { get; set; }

        [JsonProperty("commission")]
        public PPOBDetailsTransactionsCommission Commission { get; set; }

        [JsonProperty("parent_product_name")]
        public string ParentProductName { get; set; }

        [JsonProperty("sip_service")]
        public PPOBDetailService SipService { get; set; }
    }

    public class PPOBDetailsTransactionsCommission
    {
        [JsonProperty("nra")]
        public double Nra { get; set; }

        [JsonProperty("pusat")]
        public double Pusat { get; set; }

        [JsonProperty("nrc")]
        public double Nrc { get; set; }

        /// <summary>
        /// Np is read as a string, unlike the numeric fields around it, so a caller must parse it
        /// before doing any arithmetic.
        /// </summary>
        [JsonProperty("np")]
        public string Np { get; set; }

        [JsonProperty("fsb")]
        public double Fsb { get; set; }

        [JsonProperty("member")]
        public double Member { get; set; }

        [JsonProperty("upline")]
        public double Upline { get; set; }

        [JsonProperty("share")]
        public double Share { get; set; }
    }

    public class PPOBDetailService
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }
    }

    /// <summary>
    /// Same shape as PStatus in PPOBModel.cs but kept as its own type. A change to one does not
    /// reach the other.
    /// </summary>
    public class PPOBDetailModelStatus
    {
        [JsonProperty("code")]
        public long Code { get; set; }

        [JsonProperty("confirm")]
        public string Confirm { get; set; }

        [JsonProperty("message")]
        public List<string> Message { get; set; }
    }
}
