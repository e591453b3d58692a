/*
 * Deserializes the special-offer reply: a BannerRespStatus with a code, confirm text and message
 * list, followed by the offers, each with an id, photo address, description and optional link. The
 * news models in this namespace reuse BannerRespStatus.
 */
using System.Collections.Generic;
using TordaVia.Services;
using Newtonsoft.Json;
using TordaVia.Models.APIModels;

namespace TordaVia.Models.Dashboard{
    public class SpecialOfferModel{
        [JsonProperty("status")]
        public BannerRespStatus Status { get; set; }

        [JsonProperty("details")]
        public List<SpecialOffer> Details { get; set; }
    }

    public class SpecialOffer{
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("photo")]
        public string ImageUri { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// Null link values are skipped both when reading and when writing JSON.
        /// </summary>
        [JsonProperty("link", NullValueHandling = NullValueHandling.Ignore)]
        public string Link { get; set; }
    }

    public class BannerRespStatus
    {
        [JsonProperty("code")]
        public long Code { get; set; }

        [JsonProperty("confirm")]
        public string Confirm { get; set; }

        [JsonProperty("message")]
        public List<string> Message { get; set; }
    }
}
