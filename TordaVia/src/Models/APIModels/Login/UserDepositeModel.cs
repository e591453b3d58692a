/*
 * Maps the deposit balance reply into a status block and the balance details.
 */
using Newtonsoft.Json;

namespace TordaVia.Models.APIModels.Login
{
    /// <summary>
    /// Reply of /deposits/balance.
    /// </summary>
    public class UserDepositeModel
    {
        [JsonProperty("status")]
        public StatusClass Status { get; set; }

        [JsonProperty("details")]
        public UserDepositeDetails Details { get; set; }
    }

    public class UserDepositeDetails
    {
        /// <summary>
        /// As on User, the balance comes twice: Deposit as the service's text and DepositTotal as a
        /// number.
        /// </summary>
        [JsonProperty("deposit")]
        public string Deposit { get; set; }

        [JsonProperty("deposit_total")]
        public double DepositTotal { get; set; }
    }
}
