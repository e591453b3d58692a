/*
 * Maps the login-area replies: a status block, the signed-in member with nested upline, bank and
 * address data, a token pair, OTP channel options and timing, and a config code. Properties marked
 * JsonIgnore hold screen state only and are never read from or written to JSON. Xamarin.Forms is
 * referenced only for the Color of a bank card.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using TordaVia.Models.APIModels.Product;
using Xamarin.Forms;

namespace TordaVia.Models.APIModels.Login
{
    /// <summary>
    /// Status block of the login-area replies; callers read Message[0], so a failure carries at
    /// least one message.
    /// </summary>
    public class StatusClass
    {
        [JsonProperty("code")]
        public long Code { get; set; }

        [JsonProperty("confirm")]
        public string Confirm { get; set; }

        /// <summary>
        /// A list, so one status can carry several messages.
        /// </summary>
        [JsonProperty("message")]
        public List<string> Message { get; set; }
    }

    /// <summary>
    /// The signed-in member as sent in details.user; Constants keeps it as Me.
    /// </summary>
    public class User
    {
        /// <summary>
        /// A long, while the bank rows carry their owner as an int UserId.
        /// </summary>
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("client_id")]
        public string ClientId { get; set; }

        [JsonProperty("username")]
        public string Username { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        /// <summary>
        /// Read from member_phone, the same key UserLogin sends, under the name PhoneNumber.
        /// </summary>
        [JsonProperty("member_phone")]
        public string PhoneNumber { get; set; }

        [JsonProperty("role")]
        public string Role { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// 0 is male, any other value female.
        /// </summary>
        [JsonProperty("gender")]
        public int Gender { get; set; }

        [JsonProperty("point")]
        public long Point { get; set; }

        /// <summary>
        /// Deposit arrives as the service's text and DepositTotal as a number; UserDepositeDetails
        /// carries the same pair.
        /// </summary>
        [JsonProperty("deposit")]
        public string Deposit { get; set; }

        [JsonProperty("deposit_total")]
        public double DepositTotal { get; set; }

        [JsonProperty("avatar")]
        public string Avatar { get; set; }

        [JsonProperty("banks")]
        public List<UserBank> Banks { get; set; }

        [JsonProperty("upline")]
        public Upline Upline { get; set; }

        [JsonProperty("address")]
        public AddressAddressSub Address { get; set; }

        /// <summary>
        /// Nullable, so a missing or null birth_date stays null instead of becoming
        /// DateTime.MinValue.
        /// </summary>
        [JsonProperty("birth_date")]
        public System.DateTime? BirthDate { get; set; }

        /// <summary>
        /// Free text kept beside the structured Address.
        /// </summary>
        [JsonProperty("address_detail")]
        public string AddressDetail { get; set; }
    }

    public class Upline
    {
        /// <summary>
        /// The upline's name uses the key nama, unlike name on User.
        /// </summary>
        [JsonProperty("nama")]
        public string Nama { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }

        [JsonProperty("username")]
        public string Username { get; set; }
    }

    public class UserBank
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("bank_name")]
        public string BankName { get; set; }

        [JsonProperty("number")]
        public string Number { get; set; }

        [JsonProperty("owner_name")]
        public string OwnerName { get; set; }

        [JsonProperty("branch_office")]
        public string BranchOffice { get; set; }

        [JsonProperty("user_id")]
        public int UserId { get; set; }

        /// <summary>
        /// Screen state only; the deposit tab colours each card.
        /// </summary>
        [JsonIgnore]
        public Color CardColor { get; set; }
    }

    public class Token
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        /// <summary>
        /// The same refresh_token key that UserLogin sends back.
        /// </summary>
        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }
    }

    public class OtpLoginOption
    {
        /// <summary>
        /// This Id is what UserLogin.Via carries once the member picks a channel.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Set by the OTP channel radio list.
        /// </summary>
        [JsonIgnore]
        public bool IsChecked { get; set; }
    }

    public class OtpLoginOtp
    {
        [JsonProperty("server_time")]
        public System.DateTime TimeServer { get; set; }

        /// <summary>
        /// Expired minus TimeServer is the OTP's remaining time on the server clock, e.g. 10:00:00
        /// and 10:02:00 leave two minutes.
        /// </summary>
        [JsonProperty("expired")]
        public System.DateTime Expired { get; set; }
    }

    public class Config
    {
    }

    public class Banner
    {
    }

    /// <summary>
    /// Code is sent back as the "code" query of /home.
    /// </summary>
    public class AccesstokenConfig
    {
        [JsonProperty("code")]
        public string Code { get; set; }
    }
}
