/*
 * Json.NET maps the reply to creating a sub-agent onto these classes. The reply holds a status and
 * a details object, which carries the submitted account data and a referral record; the referral's
 * user field nests another account object. A configuration class turns a fractional commission
 * into whole-number shares, and another class repeats the account fields of the reply data.
 */
using System;
using Newtonsoft.Json;

namespace TordaVia.Models.APIModels.SubAgent
{
    public class SubAgentNewModel
    {
        [JsonProperty("status")]
        public SubAgentRespStatus Status { get; set; }
        [JsonProperty("details")]
        public SubAgentNewDetails Details { get; set; }
    }

    public class SubAgentNewDetails
    {
        [JsonProperty("data")]
        public SubAgentData Data { get; set; }
        [JsonProperty("referral")]
        public SubAgentReferral Referral { get; set; }
    }

    /// <summary>
    /// Commission and placement arrive as strings here, unlike the numeric commission in
    /// SubagentConfiguration, and birth_date must parse as a date.
    /// </summary>
    public class SubAgentData
    {
        [JsonProperty("client_id")]
        public string ClientId { get; set; }
        [JsonProperty("username")]
        public string Username { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("email")]
        public string Email { get; set; }
        [JsonProperty("password")]
        public string Password { get; set; }
        [JsonProperty("birth_date")]
        public DateTimeOffset BirthDate { get; set; }
        [JsonProperty("gender")]
        public string Gender { get; set; }
        [JsonProperty("member_phone")]
        public string MemberPhone { get; set; }
        [JsonProperty("placement")]
        public string Placement { get; set; }
        [JsonProperty("commission")]
        public string Commission { get; set; }
    }

    public class SubAgentReferral
    {
        /// <summary>
        /// Named this way because the JSON object and its field are both called referral.
        /// </summary>
        [JsonProperty("referral")]
        public string ReferralReferral { get; set; }
        [JsonProperty("user_id")]
        public long UserId { get; set; }
        [JsonProperty("id")]
        public long Id { get; set; }
        [JsonProperty("user")]
        public SubAgentObj User { get; set; }
    }

    public class SubagentConfiguration
    {
        [JsonProperty("commission")]
        public double CommissionOri { get; set; }
        /// <summary>
        /// Scales the fraction to a whole percent, with Convert.ToInt64 rounding to the nearest
        /// integer, so 0.3 gives 30.
        /// </summary>
        [JsonIgnore]
        public long Commission { get { return Convert.ToInt64(CommissionOri * 100); } }
        /// <summary>
        /// Uses the same rounded value, so the two shares always add to 100: 0.3 gives 30 and 70,
        /// while a commission above 1 makes this negative.
        /// </summary>
        public long MasterCommission { get { return 100 - Convert.ToInt64(CommissionOri * 100); } }
        [JsonProperty("placement")]
        public string Placement { get; set; }
    }

    /// <summary>
    /// Uses the same JSON names and types as SubAgentData, so a payload read into one fits the
    /// other.
    /// </summary>
    public class NewSubAgent
    {
        [JsonProperty("client_id")]
        public string ClientId { get; set; }
        [JsonProperty("username")]
        public string Username { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("email")]
        public string Email { get; set; }
        [JsonProperty("password")]
        public string Password { get; set; }
        [JsonProperty("birth_date")]
        public DateTimeOffset BirthDate { get; set; }

        [JsonProperty("gender")]
        public string Gender { get; set; }
        [JsonProperty("member_phone")]
        public string MemberPhone { get; set; }
        [JsonProperty("placement")]
        public string Placement { get; set; }
        [JsonProperty("commission")]
        public string Commission { get; set; }
    }
}
