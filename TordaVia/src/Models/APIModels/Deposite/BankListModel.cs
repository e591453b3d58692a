/*
 * Newtonsoft.Json shapes for a bank-list response. The response has a status block whose message
 * is a list of strings. Its details hold a list of bank accounts, each with an id, bank name,
 * account number, owner name, a numeric status and an admin amount stored as a double.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TordaVia.Models.APIModels.Deposite
{
    public class BankListModel
    {
        [JsonProperty("status")] public DepositeRespStatusMsg Status { get; set; }
        [JsonProperty("details")] public DepositeBankDetails Details { get; set; }
    }

    public class DepositeBankDetails
    {
        [JsonProperty("banks")] public List<BankData> Banks { get; set; }
    }

    public class BankData
    {
        [JsonProperty("id")] public long Id { get; set; }

        [JsonProperty("bank_name")] public string BankName { get; set; }

        [JsonProperty("number")] public string Number { get; set; }

        [JsonProperty("owner_name")] public string OwnerName { get; set; }

        [JsonProperty("status")] public long Status { get; set; }

        [JsonProperty("admin")] public double Admin { get; set; }
    }
}
