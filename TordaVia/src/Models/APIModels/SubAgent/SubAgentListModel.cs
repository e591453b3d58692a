/*
 * Maps the JSON reply of a sub-agent list call: a status block and a details block holding the
 * sub-agent records. Each record also exposes properties computed from its fields: display
 * initials from the name, and integer indexes that translate the placement, gender and commission
 * values to and from picker positions. The placement and commission index setters share one
 * SubagentConfiguration. Whichever setter runs first on a record without one creates it, and later
 * setters change that same object.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TordaVia.Models.APIModels.SubAgent
{
    /// <summary>
    /// Top-level reply: Status and Details are filled from the "status" and "details" keys.
    /// </summary>
    public class SubAgentListModel
    {
        [JsonProperty("status")]
        public SubAgentRespStatus Status { get; set; }
        [JsonProperty("details")]
        public SubAgentRespDetails Details { get; set; }
    }

    /// <summary>
    /// Subagents stays null when the reply has no "subagents" key, so callers should check it
    /// before iterating.
    /// </summary>
    public class SubAgentRespDetails
    {
        [JsonProperty("subagents")]
        public List<SubAgentObj> Subagents { get; set; }
    }

    public class SubAgentObj
    {
        [JsonProperty("id")]
        public long Id { get; set; }
        [JsonProperty("username")]
        public string Username { get; set; }
        [JsonProperty("client_id")]
        public string ClientID { get; set; }
        [JsonProperty("placement")]
        public string RootPlacement { get; set; }
        /// <summary>
        /// This top-level commission is a long read straight from JSON, separate from the
        /// commission in SubagentConfigurations that CommissionIndex uses.
        /// </summary>
        [JsonProperty("commission")]
        public long RootCommision { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        /// <summary>
        /// JsonIgnore keeps the computed initials out of both serialized output and
        /// deserialization.
        /// </summary>
        [JsonIgnore]
        public string InitialName
        {
            get
            {
                // A null, empty or blank name gives "" before the split, so nothing is indexed on
                // an empty array.
                if (string.IsNullOrEmpty(Utils.Utils.TrimSpacesBetweenString(Name)))
                {
                    return "";
                }
                var theStrArray = Utils.Utils.TrimSpacesBetweenString(Name).Trim().Split(' ');
                // Checks the trimmed name again before the array is used, so a name that becomes
                // blank after Trim also gives "".
                if (string.IsNullOrEmpty(Utils.Utils.TrimSpacesBetweenString(Name).Trim()))
                {
                    return "";
                }
                else if (theStrArray.Length == 1)
                {
                    // Takes up to the first two letters of a single word, so a one-letter name such
                    // as "A" gives "A".
                    var theSingleName = Utils.Utils.TrimSpacesBetweenString(Name);
                    return theSingleName.Substring(0, Math.Min(2, theSingleName.Length)).ToUpper();
                }
                else
                {
                    // Uses only the first two words: "Budi Santoso Putra" gives "BS".
                    return $"{theStrArray[0].Substring(0, 1) }{ theStrArray[1].Substring(0, 1)}".ToUpper();
                }
            }
        }
        [JsonProperty("email")]
        public string Email { get; set; }
        [JsonProperty("role")]
        public string Role { get; set; }
        [JsonProperty("deposit")]
        public string Deposit { get; set; }
        [JsonProperty("point")]
        public long Point { get; set; }
        [JsonProperty("gender")]
        public string Gender { get; set; }
        [JsonProperty("actived")]
        public long Actived { get; set; }
        [JsonProperty("suspended")]
        public long Suspended { get; set; }
        [JsonProperty("upline")]
        public long Upline { get; set; }
        [JsonProperty("created_by")]
        public long CreatedBy { get; set; }
        [JsonProperty("member_phone")]
        public string MemberPhone { get; set; }
        [JsonProperty("login_status")]
        public long LoginStatus { get; set; }
        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }
        [JsonProperty("updated_at")]
        public DateTimeOffset UpdatedAt { get; set; }
        [JsonProperty("type_user_id")]
        public long TypeUserId { get; set; }
        [JsonProperty("subagent_configuration")]
        public SubagentConfiguration SubagentConfigurations { get; set; }
        [JsonProperty("devices")]
        public List<SubAgentDevice> Devices { get; set; }

        /// <summary>
        /// One device entry in the record's "devices" list, with its type, id and creation time.
        /// </summary>
        public class SubAgentDevice
        {
            [JsonProperty("device_type")]
            public string DeviceType { get; set; }
            [JsonProperty("device_id")]
            public string DeviceId { get; set; }
            [JsonProperty("created_at")]
            public DateTimeOffset CreatedAt { get; set; }
        }

        /// <summary>
        /// Converts between the placement code and a picker position. Setting 2 stores "R" and
        /// reading then gives 2, but setting -1 also stores "R", so a later read gives 2, not -1.
        /// </summary>
        public int PlacementIndex
        {
            get
            {
                // Returns -1 when there is no configuration, so a picker shows no selection.
                if (SubagentConfigurations == null) return -1;
                var placemetIndex = -1;
                // Maps "A", "L", "R" to 0, 1, 2; any other placement code also gives -1.
                switch (SubagentConfigurations.Placement)
                {
                    case "A":
                        placemetIndex = 0;
                        break;
                    case "L":
                        placemetIndex = 1;
                        break;
                    case "R":
                        placemetIndex = 2;
                        break;
                }
                return placemetIndex;
            }
            set
            {
                if (SubagentConfigurations == null)
                {
                    // Any value other than 0 or 1, including -1, is written as "R".
                    SubagentConfigurations = new SubagentConfiguration { Placement = value == 0 ? "A" : (value == 1 ? "L" : "R") };
                }
                else
                {
                    // Changes the existing configuration in place, so its other fields such as the
                    // commission are kept.
                    SubagentConfigurations.Placement = value == 0 ? "A" : (value == 1 ? "L" : "R");
                }
            }
        }

        public int GenderIndex
        {
            get
            {
                // A null Gender matches no case and so also gives -1.
                int genderIndex = -1;
                // Maps "L" to 0 and "P" to 1; any other value gives -1.
                switch (Gender)
                {
                    case "L":
                        genderIndex = 0;
                        break;
                    case "P":
                        genderIndex = 1;
                        break;
                }
                return genderIndex;
            }
            set
            {
                // Every non-zero value, -1 included, is stored as "P".
                Gender = value == 0 ? "L" : "P";
            }
        }

        /// <summary>
        /// The getter reads Commission but the setter writes CommissionOri, so a value just set
        /// shows up here only as far as SubagentConfiguration links those two members.
        /// </summary>
        public int CommissionIndex
        {
            get
            {
                // No configuration reads as -1, like PlacementIndex.
                if (SubagentConfigurations == null) return -1;
                // Each picker step is 5 percent: a stored 0.25 is 25, giving index 5.
                return Convert.ToInt32((SubagentConfigurations.Commission / 5));
            }
            set
            {
                if (SubagentConfigurations == null)
                {
                    // Inverse of the getter: index 5 is stored as 0.25, a fraction rather than a
                    // percentage.
                    SubagentConfigurations = new SubagentConfiguration { CommissionOri = (value * 5) / 100d };
                }
                else
                {
                    // The d suffix makes this a double division: index 3 gives 15 / 100d = 0.15,
                    // where integer division would give 0.
                    SubagentConfigurations.CommissionOri = (value * 5) / 100d;
                }
            }
        }
    }

    /// <summary>
    /// Status block of the reply, with a numeric code, a confirmation string and a list of message
    /// strings.
    /// </summary>
    public class SubAgentRespStatus
    {
        [JsonProperty("code")]
        public long Code { get; set; }
        [JsonProperty("confirm")]
        public string Confirm { get; set; }
        [JsonProperty("message")]
        public List<string> Message { get; set; }
    }
}
