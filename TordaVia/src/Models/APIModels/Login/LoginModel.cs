/*
 * Defines Newtonsoft.Json data shapes for server responses and for building a Postman collection.
 * The Postman classes nest as PostmanCollectionModel, then PostmanCollectionItem, then
 * PostmanRequest and PostmanResponse, then headers and body. Their lowercase property names serve
 * directly as JSON keys. LoginModel and LocationConfigResult each pair a StatusClass with a
 * details object. Details gathers many optional sections so one type can absorb varying payloads,
 * and ConfigUzr holds per-user settings inside it. A few computed properties turn numeric flags
 * into booleans or supply fallback text, so readers do not repeat the checks.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using TordaVia.Services;

namespace TordaVia.Models.APIModels.Login
{
    /// <summary>
    /// One key/value header entry. Type starts as "text", so a header built in code carries that
    /// value unless it is changed.
    /// </summary>
    public class PostmanHeader
    {
        public string key { get; set; }
        public string value { get; set; }
        public string type { get; set; } = "text";
    }

    public class PostmanRaw
    {
        public string language { get; set; }
    }

    public class PostmanOptions
    {
        public PostmanRaw raw { get; set; }
    }

    /// <summary>
    /// Mode and raw are plain strings written to the JSON as they are. The options.raw.language
    /// value sits under a second key also named raw, as a separate object from the raw body text.
    /// </summary>
    public class PostmanBody
    {
        public string mode { get; set; }
        public string raw { get; set; }

        public PostmanOptions options { get; set; }
    }
    public class PostmanRequest {
        public string method { get; set; }
        /// <summary>
        /// Starts as an empty list so headers can be added without a null check. A payload with an
        /// explicit null for header replaces it with null under Newtonsoft's default null handling.
        /// </summary>
        public List<PostmanHeader> header { get; set; } = new List<PostmanHeader>();

        public PostmanBody body { get; set; }

        public string url { get; set; }
    }
    public class PostmanResponse {
        /// <summary>
        /// A new GUID string is generated on every construction, so each response built in code
        /// gets a distinct id. Deserialized JSON that contains id overwrites it.
        /// </summary>
        public string id { get; set; } = Guid.NewGuid().ToString();

        public string name { get; set; }
        public PostmanRequest originalRequest { get; set; }
        public string status { get; set; }
        public int code { get; set; }
        public string _postman_previewlanguage { get; set; } = "json";
        public List<PostmanHeader> header { get; set; } = new List<PostmanHeader>();
        public string body { get; set; }
    }

    public class PostmanCollectionItem
    {
        public string id { get; set; } = Guid.NewGuid().ToString();
        public string name { get; set; }

        public PostmanRequest request { get; set; }

        public List<PostmanResponse> response { get; set; } = new List<PostmanResponse>();
    }

    public class PostmanInfo
    {
        /// <summary>
        /// A fresh GUID is generated per instance, like the item and response ids. Schema defaults
        /// to a fixed collection schema address, so a newly built collection is labeled without
        /// further setup.
        /// </summary>
        public string _postman_id { get; set; } = Guid.NewGuid().ToString();
        public string name { get; set; }
        public string schema { get; set; } = "https://schema.getpostman.com/json/collection/v2.0.0/collection.json";
    }

    public class PostmanCollectionModel
    {
        public PostmanInfo info { get; set; }

        public List<PostmanCollectionItem> item { get; set; } = new List<PostmanCollectionItem>();
    }

    /// <summary>
    /// Envelope of a login-style response: a status object plus a details object.
    /// </summary>
    public class LoginModel
    {
        [JsonProperty("status")]
        public StatusClass Status { get; set; }

        [JsonProperty("details")]
        public Details Details { get; set; }

        [JsonIgnore]
        public bool IsShowPopup { 
            // True only when details are present and popup equals exactly 1. A missing details
            // object, 0, or any other number such as 2 gives false.
            get { return Details != null && Details.Popup == 1; }
        }
    }

    public class TrelloPosterResponse
    {
        [JsonProperty("status")]
        public int Status { get; set; }

        /// <summary>
        /// The JSON message text is exposed under the name Details, and status is a plain int here
        /// rather than StatusClass.
        /// </summary>
        [JsonProperty("message")]
        public string Details { get; set; }
    }

    public class LocationConfigResult
    {
        [JsonProperty("status")]
        public StatusClass Status { get; set; }

        [JsonProperty("details")]
        public DetailsConfigLocation Details { get; set; }
    }

    public class DetailsConfigLocation {

        [JsonProperty("show_on_map")]
        public int ShowOnMap { get; set; }

        /// <summary>
        /// Not marked JsonIgnore, so serializing this object also writes IsShowOnMap. Only a
        /// ShowOnMap value of exactly 1 counts as true.
        /// </summary>
        public bool IsShowOnMap 
        { 
            get
            {
                return ShowOnMap == 1;
            } 
        }
    }


    /// <summary>
    /// Holds a user, a message and a list of dialog contents. Details uses this type for both the
    /// required and the optional action sets.
    /// </summary>
    public class HomeRequireModel {
        [JsonProperty("user")]
        public string User { get; set; }

        [JsonProperty("msg")]
        public string Msg { get; set; }

        [JsonProperty("contents")]
        public List<HomeStartupDialogMsg> Content { get; set; }
    }

    public class HomeStartupDialogMsg {
        [JsonProperty("page")]
        public string Page { get; set; }

        [JsonProperty("img_url")]
        public string Image { get; set; }

        [JsonProperty("btn_label")]
        public string BtnLabel { get; set; }

        [JsonProperty("btn_action")]
        public string BtnAction { get; set; }
    }

    public class AirlineConfig {
        [JsonProperty("nik")]
        public List<string> Nik { get; set; }
    }

    public class ShareChannerHome
    {
        public string title { get; set; }
        public string message { get; set; }
        public string url_image { get; set; }
    }

    public class IndosatComCfg
    {
        public bool show { get; set; }
        public string url_image { get; set; }
    }

    /// <summary>
    /// Union of the optional sections found under details. Keys absent from a payload leave their
    /// properties null, 0 or empty, so each section needs its own null check before use.
    /// </summary>
    public class Details
    {
        [JsonProperty("airlines")]
        public AirlineConfig Airline { get; set; }

        #region ACTION REQUIRED
        [JsonProperty("required")]
        public HomeRequireModel HomeActionRequired { get; set; }

        [JsonProperty("optional")]
        public HomeRequireModel HomeActionOptional { get; set; }
        #endregion

        #region INDOSAT CFG
        [JsonProperty("indosat")]
        public IndosatComCfg IndosatComCfg { get; set; }
        #endregion

        [JsonProperty("share_channel")]
        public ShareChannerHome ShareChanelhome { get; set; }

        /// <summary>
        /// Read as a long; LoginModel.IsShowPopup compares it with 1.
        /// </summary>
        [JsonProperty("popup")]
        public long Popup { get; set; }

        [JsonProperty("options")]
        public List<OtpLoginOption> Options { get; set; }

        [JsonProperty("otp")]
        public OtpLoginOtp Otp { get; set; }

        [JsonProperty("token")]
        public Token Token { get; set; }

        [JsonProperty("user")]
        public User User { get; set; }

        [JsonProperty("referral")]
        public string Referral { get; set; }

        [JsonProperty("upline")]
        public Upline Upline { get; set; }

        [JsonProperty("config")]
        public Config Config { get; set; }

        [JsonProperty("version")]
        public string Version { get; set; }

        [JsonProperty("bannersz")]
        public List<Banner> Banners { get; set; }

        [JsonProperty("url_android")]
        public string UrlAndroid { get; set; }

        [JsonProperty("upgrade")]
        public string Upgrade { get; set; }

        [JsonProperty("url_ios")]
        public string UrlIos { get; set; }

        [JsonProperty("config_user")]
        public ConfigUzr ConfigUser { get; set; }
    }

    public class ShareChannelCfg {
        public string url { get; set; }
        public string qr_code { get; set; }
    }

    public class ConfigUzrPelni {
        [JsonProperty("day")]
        public int day { get; set; }
    }

    public class AirlineAvbName
    {
        public string code { get; set; }
        public string name { get; set; }
    }

    public class AirlineAvbNameRoot
    {
        public List<AirlineAvbName> ac { get; set; }
    }

    /// <summary>
    /// Per-user configuration read from config_user. Both limits arrive as strings, not numbers.
    /// </summary>
    public class ConfigUzr
    {
        [JsonProperty("max_subreseller")]
        public string Limit { get; set; }

        [JsonProperty("max_free_user")]
        public string LimitFreeuser { get; set; }

        [JsonIgnore]
        public string MaxSubres { get
            {
                // A null or empty Limit yields the display text "UNLIMITED". Any other value, such
                // as "5", is returned unchanged, without parsing.
                if (!String.IsNullOrEmpty(Limit))
                {
                    return Limit;
                }
                else { return "UNLIMITED"; }

            } }

        [JsonProperty("prefix_tipe_member")]
        public string PrefixTypeMember { get; set; }

        [JsonProperty("pelni")]
        public ConfigUzrPelni pelni { get; set; }

        /// <summary>
        /// These have no JsonProperty attribute, so Newtonsoft matches them by property name, and
        /// the keys airlines and share_channel fill them.
        /// </summary>
        public AirlineAvbNameRoot airlines { get; set; }
        public ShareChannelCfg share_channel { get; set; }

        [JsonProperty("show_nrc")]
        public int Show_nrc { get; set; }

        [JsonIgnore]
        public bool IsNrcShow
        {
            // Only 1 enables it; 0 or any other value reads as hidden.
            get { return Show_nrc == 1; }
        }

        /// <summary>
        /// Unlike the numeric flags above, associate is read as a JSON boolean.
        /// </summary>
        [JsonProperty("associate")]
        public bool IsAssociate { get; set; }

        [JsonProperty("refresh_token")]
        public AccesstokenConfig Refreshtoken { get; set; }

    }
}
