/*
 * Request payload for a train schedule search, serialized with Newtonsoft.Json. It holds the
 * origin and destination codes, the trip mode, and the departure and return dates. It also holds
 * the passenger counts and, when set, the chosen fare IDs for each direction. The station objects
 * are kept alongside for the app's own use and are never sent.
 */
using System;
using TordaVia.Models.APIModels.Flight;
using TordaVia.Models.Train;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TordaVia.Models.APIModels.Train
{
    public class TrainScheduleQuery
    {
        [JsonProperty("client_id")]
        public string ClientId { get; set; }

        [JsonProperty("org")]
        public string Org { get; set; }

        [JsonProperty("des")]
        public string Des { get; set; }

        /// <summary>
        /// StringEnumConverter writes the enum member's name instead of its number.
        /// </summary>
        [JsonProperty("trip")]
        [JsonConverter(typeof(StringEnumConverter))]
        public TripModes Trip { get; set; }

        /// <summary>
        /// Both dates are written through YMDDateTimeConverter rather than the default
        /// DateTimeOffset format.
        /// </summary>
        [JsonProperty("tgl_dep")]
        [JsonConverter(typeof(YMDDateTimeConverter))]
        public DateTimeOffset TglDep { get; set; }

        [JsonProperty("tgl_ret", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(YMDDateTimeConverter))]
        public DateTimeOffset TglRet { get; set; }

        /// <summary>
        /// A new query counts one adult and no infants or children unless the caller changes these
        /// values.
        /// </summary>
        [JsonProperty("adt")]
        public long Adt { get; set; } = 1;

        [JsonProperty("inf")]
        public long Inf { get; set; } = 0;

        [JsonProperty("chd")]
        public long Chd { get; set; } = 0;

        /// <summary>
        /// Excluded from the payload by JsonIgnore. Only Org and Des carry the stations to the API.
        /// </summary>
        [JsonIgnore]
        public TrainStation OriginStation { get; set; }

        [JsonIgnore]
        public TrainStation DestinationStation { get; set; }

        /// <summary>
        /// Omitted from the JSON while null, so a search with no chosen fare sends neither fare ID.
        /// </summary>
        [JsonProperty("fare_departure_id", NullValueHandling = NullValueHandling.Ignore)]
        public string SelectedIDDep { get; set; }

        [JsonProperty("fare_return_id", NullValueHandling = NullValueHandling.Ignore)]
        public string SelectedIDRet { get; set; }
    }
}
