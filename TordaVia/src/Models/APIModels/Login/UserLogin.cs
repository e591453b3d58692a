/*
 * Carries one request for sign-in, an OTP step or a token refresh; which fields are filled depends
 * on GrantType, whose fixed values GrantTypes holds.
 */
using Newtonsoft.Json;

namespace TordaVia.Models.APIModels.Login
{
    /// <summary>
    /// Body of /get_access (sign-in, OTP steps) and /refresh_token.
    /// </summary>
    public class UserLogin
    {
        /// <summary>
        /// The same member_phone key that User reads back as PhoneNumber.
        /// </summary>
        [JsonProperty("member_phone")]
        public string MemberPhone { get; set; }

        [JsonProperty("username")]
        public string Username { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        /// <summary>
        /// One of GrantTypes.
        /// </summary>
        [JsonProperty("grant_type")]
        public string GrantType { get; set; }

        [JsonProperty("otp")]
        public string Otp { get; set; }

        /// <summary>
        /// The OTP channel id chosen from details.options.
        /// </summary>
        [JsonProperty("via")]
        public string Via { get; set; }

        /// <summary>
        /// Coordinates travel as text, not as numbers.
        /// </summary>
        [JsonProperty("latitude")]
        public string Latitude { get; set; }

        [JsonProperty("longitude")]
        public string Longitude { get; set; }

        [JsonProperty("device_id")]
        public string DeviceId { get; set; }

        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

        [JsonProperty("notif_id")]
        public string NotifID { get; set; }
    }

    public static class GrantTypes
    {
        public const string Login = "login";
        public const string RefreshToken = "refresh_token";
    }
}
