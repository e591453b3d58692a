/*
 * Request body for a domestic flight search. It mirrors SearchIntl but sends the selected fares as
 * selectedIDdep and selectedIDret. It also adds a cache value and an optional airline code, and
 * exposes a logo and an airline name looked up from AirlineCode for display only.
 */
using System;
using System.ComponentModel;
using TordaVia.Models.Flight;
using TordaVia.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TordaVia.Models.APIModels.Flight
{
    public class SearchDomestic
    {
        [JsonProperty("acDep", NullValueHandling = NullValueHandling.Ignore)]
        public string AcDep { get; set; }

        [JsonProperty("acRet", NullValueHandling = NullValueHandling.Ignore)]
        public string AcRet { get; set; }

        [JsonProperty("selectedIDdep", NullValueHandling = NullValueHandling.Ignore)]
        public string SelectedIDdep { get; set; }

        [JsonProperty("selectedIDret", NullValueHandling = NullValueHandling.Ignore)]
        public string SelectedIDret { get; set; }

        /// <summary>
        /// The JsonIgnore members stay on the client and are never part of the request.
        /// </summary>
        [JsonIgnore]
        public Airport OrgAir { get; set; }

        [JsonIgnore]
        public Airport DesAir { get; set; }

        [JsonIgnore]
        public string AirlineLogo => Constants.GetAirlineLogo(AirlineCode);
        
        [JsonIgnore]
        public string AirlineName => Constants.AcToAirlineName(AirlineCode);

        [JsonProperty("client_id")]
        public string ClientId { get; set; }

        [JsonProperty("ac", NullValueHandling = NullValueHandling.Ignore)] public string AirlineCode { get; set; }
        /// <summary>
        /// An int cannot be null, so NullValueHandling.Ignore never drops this property; an unset
        /// Cache is sent as 0.
        /// </summary>
        [JsonProperty("cache", NullValueHandling = NullValueHandling.Ignore)] public int Cache { get; set; }
        [JsonProperty("org")] public string Origin { get; set; }
        [JsonProperty("des")] public string Destination { get; set; }

        [JsonProperty("flight")]
        [JsonConverter(typeof(StringEnumConverter))]
        public FlightModes Flight { get; set; }

        [JsonProperty("tgl_dep"), JsonConverter(typeof(YMDDateTimeConverter))]
        public DateTime DepartDate { get; set; }

        [JsonProperty("tgl_ret", NullValueHandling = NullValueHandling.Ignore),
         JsonConverter(typeof(YMDDateTimeConverter))]
        public DateTime? ReturnDate { get; set; }

        [JsonProperty("chd"), DefaultValue(0)] public long Child { get; set; }
        [JsonProperty("inf"), DefaultValue(0)] public long Infant { get; set; }

        [JsonProperty("cabin", NullValueHandling = NullValueHandling.Ignore),
         DefaultValue(null), JsonConverter(typeof(StringEnumConverter))]
        public CabinClass? Cabin { get; set; }

        /// <summary>
        /// Populate sets Adult to 1 when a parsed JSON object has no adt key. The initializer gives
        /// the same 1 to objects built in code, and adt is still written on every serialization.
        /// </summary>
        [JsonProperty("adt", DefaultValueHandling = DefaultValueHandling.Populate), DefaultValue(1)]
        public long Adult { get; set; } = 1;
    }
}
