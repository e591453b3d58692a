/*
 * Plain data classes that Newtonsoft.Json turns into request bodies for international fare and
 * search calls. FarezIntl carries a chosen departure and return fare together with route, dates
 * and passenger counts. SearchIntl carries a search with the same route and date fields, but it
 * names the selected fare IDs fare_departure_id and fare_return_id. Both write enums as their
 * names and dates through YMDDateTimeConverter, and both leave out a null return date or cabin, so
 * a one-way request sends no tgl_ret.
 */
using System;
using System.ComponentModel;
using TordaVia.Models.Flight;
using TordaVia.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TordaVia.Models.APIModels.Flight
{
    /// <summary>
    /// With default serializer settings, properties that lack NullValueHandling.Ignore are written
    /// even when null, so an unset string goes out as JSON null.
    /// </summary>
    public class FarezIntl
    {
        [JsonProperty("client_id")] public string ClientId { get; set; }
        [JsonProperty("acDep")] public string AcDep { get; set; }
        [JsonProperty("acRet")] public string AcRet { get; set; }
        [JsonProperty("org")] public string Org { get; set; }
        [JsonProperty("des")] public string Des { get; set; }
        /// <summary>
        /// StringEnumConverter writes the FlightModes member name rather than its number.
        /// </summary>
        [JsonProperty("flight"), JsonConverter(typeof(StringEnumConverter))] public FlightModes Flight { get; set; }
        [JsonProperty("tgl_dep"), JsonConverter(typeof(YMDDateTimeConverter))] public DateTime DepartDate { get; set; }

        [JsonProperty("tgl_ret", NullValueHandling = NullValueHandling.Ignore),
         JsonConverter(typeof(YMDDateTimeConverter))]
        public DateTime? ReturnDate { get; set; }

        [JsonProperty("adt")] public long Adt { get; set; }
        [JsonProperty("chd")] public long Chd { get; set; }
        [JsonProperty("inf")] public long Inf { get; set; }
        [JsonProperty("selectedIDdep")] public string SelectedIDdep { get; set; }
        [JsonProperty("selectedIDret")] public string SelectedIDret { get; set; }
        /// <summary>
        /// A null cabin is left out of the JSON entirely instead of being sent as null.
        /// </summary>
        [JsonProperty("cabin", NullValueHandling = NullValueHandling.Ignore), DefaultValue(null), JsonConverter(typeof(StringEnumConverter))] public CabinClass? Cabin { get; set; }
    }

    public class SearchIntl
    {
        [JsonProperty("acDep", NullValueHandling = NullValueHandling.Ignore)]
        public string AcDep { get; set; }

        [JsonProperty("acRet", NullValueHandling = NullValueHandling.Ignore)]
        public string AcRet { get; set; }

        [JsonProperty("fare_departure_id", NullValueHandling = NullValueHandling.Ignore)]
        public string SelectedIDdep { get; set; }

        [JsonProperty("fare_return_id", NullValueHandling = NullValueHandling.Ignore)]
        public string SelectedIDret { get; set; }

        /// <summary>
        /// JsonIgnore keeps the airport objects and ScheduleRaw on the client side only, so they
        /// never appear in the request.
        /// </summary>
        [JsonIgnore]
        public Airport OrgAir { get; set; }

        [JsonIgnore]
        public Airport DesAir { get; set; }

        [JsonProperty("client_id")]
        public string ClientId { get; set; }

        [JsonProperty("ac")] public string AirlineCode { get; set; }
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

        [JsonIgnore]
        public string ScheduleRaw { get; set; }

        /// <summary>
        /// The initializer makes a new search start with one adult. DefaultValue(1) only changes
        /// anything under a DefaultValueHandling other than the default Include.
        /// </summary>
        [JsonProperty("adt"),
         DefaultValue(1)]
        public long Adult { get; set; } = 1;
    }
}
