/*
 * Newtonsoft.Json model for the response to a top-up request: a status block, the created ticket
 * with its amounts, bank and expiry, and a photo URL at the top level. PaymentDeposit carries only
 * a payment expiry and is used by TicketHistory.
 */
using System;
using Newtonsoft.Json;

namespace TordaVia.Models.APIModels.Deposite
{
    public class TopupModel
    {
        [JsonProperty("status")] public DepositeRespStatusMsg Status { get; set; }

        [JsonProperty("details")] public TopupDetails Details { get; set; }

        [JsonProperty("url_photo")] public string UrlPhoto{ get; set; }
    }

    public class TopupDetails
    {
        [JsonProperty("ticket")] public TopupTicket Ticket { get; set; }
    }

    public class TopupTicket
    {
        [JsonProperty("id")] public string Id { get; set; }

        [JsonProperty("nominal_request")] public long NominalRequest { get; set; }

        [JsonProperty("unique_code")] public long UniqueCode { get; set; }

        [JsonProperty("total")] public long Total { get; set; }

        [JsonProperty("admin")] public long Admin { get; set; }

        [JsonProperty("nominal")] public long Nominal { get; set; }

        [JsonProperty("note")] public string Note { get; set; }

        [JsonProperty("updated_at")] public DateTimeOffset UpdatedAt { get; set; }

        [JsonProperty("created_at")] public DateTimeOffset CreatedAt { get; set; }

        [JsonProperty("expired")] public DateTimeOffset Expired { get; set; }

        [JsonProperty("bank")] public DepBank Bank { get; set; }

        /// <summary>
        /// The initializer value survives only when the payload has no "status" key; an explicit
        /// JSON null overwrites it.
        /// </summary>
        [JsonProperty("status")] public string Status { get; set; } = "waiting transfer";

        /// <summary>
        /// Has no JsonProperty attribute, so Newtonsoft binds it by its own property name.
        /// </summary>
        public bool IsConfirmed { get; set; }

        [JsonProperty("server_time")]
        public DateTime ServerTime { get; set; }

        /// <summary>
        /// ServerTime converts implicitly to DateTimeOffset for the comparison. A ticket whose
        /// expiry equals the server time already counts as expired.
        /// </summary>
        public bool IsExpired => Expired <= ServerTime;
    }

    public class PaymentDeposit
    {
        [JsonProperty("expired_at")]
        public DateTime ExpiredAt { get; set; }
    }
}
