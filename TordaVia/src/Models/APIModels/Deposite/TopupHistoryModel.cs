/*
 * Newtonsoft.Json models for a top-up ticket history response: a status block and a list of
 * tickets. Each ticket holds amounts, a bank, a payment expiry, a confirmation flag and the server
 * time. Two read-only properties turn raw fields into UI values: an expiry date parsed from a
 * string, and a Xamarin.Forms badge color chosen from the status text.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace TordaVia.Models.APIModels.Deposite
{
    public class TopupHistoryModel
    {
        [JsonProperty("status")]
        public DepositeRespStatus Status { get; set; }

        [JsonProperty("details")]
        public TopupHistoryDetails Details { get; set; }
    }

    public class TopupHistoryDetails
    {
        [JsonProperty("ticket_histories")]
        public List<TicketHistory> TicketHistories { get; set; }
    }

    public class TicketHistory
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("sip_bank_id")]
        public long SipBankId { get; set; }

        [JsonProperty("nominal_request")]
        public long NominalRequest { get; set; }

        [JsonProperty("unique_code")]
        public long UniqueCode { get; set; }

        [JsonProperty("total")]
        public long Total { get; set; }

        [JsonProperty("admin")]
        public long Admin { get; set; }

        [JsonProperty("nominal")]
        public long Nominal { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("note")]
        public string Note { get; set; }

        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }

        [JsonProperty("expired")]
        public string Expiredstr { get; set; }
        /// <summary>
        /// The expiry arrives as a raw string. It is parsed with DateTime.TryParse under the
        /// current culture, and null or unparsable text falls back to 1 January 2000.
        /// </summary>
        public DateTime Expired => 
            DateTime.TryParse(Expiredstr, out var res)? res:new DateTime(2000,1,1);

        [JsonProperty("updated_at")]
        public DateTimeOffset UpdatedAt { get; set; }

        /// <summary>
        /// Nullable, so a JSON null for updated_by deserializes without error.
        /// </summary>
        [JsonProperty("updated_by")]
        public long? UpdatedBy { get; set; }

        [JsonProperty("payment")]
        public PaymentDeposit Payment { get; set; }

        [JsonProperty("confirmation")]
        public bool IsConfirmed { get; set; }

        [JsonProperty("server_time")]
        public DateTime ServerTime { get; set; }

        /// <summary>
        /// Status is matched exactly and case-sensitively. "proccess", "waiting-transfer", and
        /// "cancel" or "rejected" each get their own color, and any other value falls through to
        /// the last color.
        /// </summary>
        public Color BadgeColor => Status.Equals("proccess") ? Color.FromHex("#777") :
                                      Status.Equals("waiting-transfer") ? Color.FromHex("#f0ad4e") :
                                      Status.Equals("cancel") || Status.Equals("rejected") ?
                                      Color.FromHex("#d9534f") :
                                      Color.FromHex("#5cb85c");
        [JsonProperty("bank")] public DepBank Bank { get; set; }
    }

    /// <summary>
    /// Holds the same account fields as BankData, except the admin amount.
    /// </summary>
    public class DepBank
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("bank_name")]
        public string BankName { get; set; }

        [JsonProperty("number")]
        public string Number { get; set; }

        [JsonProperty("owner_name")]
        public string OwnerName { get; set; }

        [JsonProperty("status")]
        public long Status { get; set; }
    }
}
