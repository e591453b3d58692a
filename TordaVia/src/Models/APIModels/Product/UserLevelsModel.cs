/*
 * Deserialization targets for the membership-level response, plus the status block that every
 * product response model here reuses. Each UserLevelsMember carries a level code, a description
 * and a price. Its Icon getter maps the code to a medal image name for display.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
namespace TordaVia.Models.APIModels.Product
{
    public class UserLevelsResponse
    {
        [JsonProperty("status")]
        public ProductRespStatus Status { get; set; }

        [JsonProperty("details")]
        public UserLevelsDetails Details { get; set; }
    }

    public class UserLevelsDetails
    {
        [JsonProperty("member")]
        public List<UserLevelsMember> Member { get; set; }
    }

    public class UserLevelsMember
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("desc")]
        public string Desc { get; set; }

        [JsonProperty("price")]
        public double Price { get; set; }

        /// <summary>
        /// Maps the known level codes to their medal images. Any other code, null included, falls
        /// to the default and keeps "medal_null.png".
        /// </summary>
        [JsonIgnore]
        public string Icon
        {
            get {
                var img = "medal_null.png";
                switch (Name)
                {
                    case "bsc":
                        img = "medal_bsc.png";
                        break;
                    case "slv":
                        img = "medal_slv.png";
                        break;
                    case "gld":
                        img = "medal_gld.png";
                        break;
                    case "plt":
                        img = "medal_plt.png";
                        break;
                    default:
                        break;
                }
                return img;
            }
        }
    }

    /// <summary>
    /// Common status header shared by the response wrappers. Message is a list, so a response can
    /// carry several messages.
    /// </summary>
    public class ProductRespStatus
    {
        [JsonProperty("code")]
        public long Code { get; set; }
        [JsonProperty("confirm")]
        public string Confirm { get; set; }

        [JsonProperty("message")]
        public List<string> Message { get; set; }
    }
}
