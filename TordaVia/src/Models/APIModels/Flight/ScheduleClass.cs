/*
 * Request body for a schedule query, with the client ID always read from Constants rather than set
 * per request.
 */
using System;
using System.Collections.Generic;
using TordaVia.Models.Flight;
using TordaVia.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TordaVia.Models.APIModels.Flight
{
    public class ScheduleClass
    {
        /// <summary>
        /// This property is getter-only, so it is written to JSON but never set by deserialization.
        /// </summary>
        [JsonProperty("client_id")] public string ClientId => Constants.ClientId;
        [JsonProperty("ac")] public string Ac { get; set; }
        [JsonProperty("org")] public string Org { get; set; }
        [JsonProperty("des")] public string Des { get; set; }
        [JsonProperty("flight"), JsonConverter(typeof(StringEnumConverter))] public FlightModes Flight { get; set; }
        [JsonProperty("tgl_dep"), JsonConverter(typeof(YMDDateTimeConverter))] public DateTime DepartDate { get; set; }

        [JsonProperty("tgl_ret", NullValueHandling = NullValueHandling.Ignore),
         JsonConverter(typeof(YMDDateTimeConverter))]
        public DateTime? ReturnDate { get; set; }

        [JsonProperty("adt")] public long Adt { get; set; } = 1;
        [JsonProperty("chd")] public long Chd { get; set; }
        [JsonProperty("inf")] public long Inf { get; set; }
        [JsonProperty("selectedIDdep")] public string SelectedIDdep { get; set; }
        [JsonProperty("selectedIDret")] public string SelectedIDRet { get; set; }

        /// <summary>
        /// Write-only helper that joins the list into SelectedIDdep, so ["A1","B2"] becomes
        /// "A1,B2". It has no getter, so it is never serialized itself, and a null list makes
        /// string.Join throw.
        /// </summary>
        public List<string> SelectedIdsDep
        {
            set => SelectedIDdep = string.Join(",", value);
        }
    }
}
