/*
 * Json.NET maps a password-reset reply onto these classes: a status object, plus details holding
 * the new password and the username it belongs to.
 */
using Newtonsoft.Json;

namespace TordaVia.Models.APIModels.SubAgent
{
    public class ResetPasswordRespModel
    {
        [JsonProperty("status")]
        public SubAgentRespStatus Status { get; set; }
        [JsonProperty("details")]
        public ResetPasswdDetails Details { get; set; }
    }

    public class ResetPasswdDetails
    {
        [JsonProperty("new_password")]
        public string NewPassword { get; set; }
        [JsonProperty("username")]
        public string Username { get; set; }
    }
}
