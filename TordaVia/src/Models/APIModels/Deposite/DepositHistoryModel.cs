/*
 * Newtonsoft.Json models for deposit-history and deposit-cancellation responses, plus two status
 * shapes that differ only in how "message" is typed. Each DepositHistory entry carries raw amounts
 * and a pipe-separated note. Its computed read-only properties derive display values from those
 * fields.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;
using Xamarin.Forms;

namespace TordaVia.Models.APIModels.Deposite
{
    public class DepositHistoryModel
    {
        [JsonProperty("status")] public DepositeRespStatus Status { get; set; }
        [JsonProperty("details")] public DepositeDetails Details { get; set; }
    }

    public class CancelDepositModel
    {
        [JsonProperty("status")] public DepositeRespStatus Status { get; set; }
    }

    public class DepositeDetails
    {
        [JsonProperty("deposit_histories")] public List<DepositHistory> DepositHistories { get; set; }
    }

    public class DepositHistory
    {
        [JsonProperty("id")] public long Id { get; set; }

        [JsonProperty("deposit")] public long Deposit { get; set; }

        [JsonProperty("debit")] public long Debit { get; set; }

        [JsonProperty("credit")] public long Credit { get; set; }

        /// <summary>
        /// The label is "Debit" only when Debit is positive, so an entry with both amounts at zero
        /// reads "Kredit".
        /// </summary>
        public string DebitCreditLabel => Debit > 0 ? "Debit" : "Kredit";
        /// <summary>
        /// Balance after this entry: Deposit 100000, Credit 0 and Debit 25000 give 75000.
        /// </summary>
        public double SisaDeposite => Deposit + Credit - Debit;
        /// <summary>
        /// Credit wins when it is positive; otherwise Debit is shown, even when it is zero.
        /// </summary>
        public long DebitCreditValue => Credit > 0 ? Credit : Debit;

        [JsonProperty("note")] public string Note { get; set; }

        [JsonProperty("created_at")] public DateTimeOffset CreatedAt { get; set; }

        [JsonProperty("updated_at")] public DateTimeOffset UpdatedAt { get; set; }

        /// <summary>
        /// The icon is chosen by an ordinal prefix match on Note.
        /// </summary>
        public ImageSource Thumb =>
            ImageSource.FromFile(Note.StartsWith("ticket|", StringComparison.Ordinal) ?
                "ic_ppob_wallet.png" : "ic_bill_paper.png");

        /// <summary>
        /// For Note "ticket|a|b", Type is "ticket" and Transaction (index 2) is "b". With too few
        /// '|' separators, each returns "...". Transaction needs two separators so that index 2
        /// exists.
        /// </summary>
        public string Type => Note.Count(x=> x=='|') < 1 ? "..." : Note.Split('|')[0];
        public string Transaction => Note.Count(x=> x=='|') < 2 ? "..." : Note.Split('|')[2];
    }

    public class DepositeRespStatus
    {
        [JsonProperty("code")] public long Code { get; set; }

        [JsonProperty("confirm")] public string Confirm { get; set; }

        /// <summary>
        /// Typed as object so that any JSON token fits, unlike DepositeRespStatusMsg, where message
        /// must be a list of strings.
        /// </summary>
        [JsonProperty("message")] public object Message { get; set; }
    }
    public class DepositeRespStatusMsg
    {
        [JsonProperty("code")] public long Code { get; set; }

        [JsonProperty("confirm")] public string Confirm { get; set; }

        [JsonProperty("message")] public List<string> Message { get; set; }
    }
}
