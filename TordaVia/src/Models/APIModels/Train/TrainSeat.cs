/*
 * Models the seat-map response for a train: TrainSeatModel wraps the shared status and a details
 * object holding query fields and an ISeat with departure and return legs. Each leg lists wagons
 * as TrainSeatMap entries with the wagon code, wagon label, JmlRow and JmlCol sizes and the Avl
 * grid of strings as sent.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace TordaVia.Models.APIModels.Train
{
    public class TrainSeatModel
    {
        [JsonProperty("status")]
        public TrainRespStatus Status { get; set; }
        [JsonProperty("details")]
        public TrainSeatDetails Details { get; set; }
    }

    public class TrainSeatDetails
    {
        [JsonProperty("queries")]
        public TrainSeatQueries Queries { get; set; }
        [JsonProperty("seat")]
        public ISeat Seat { get; set; }
    }

    public class TrainSeatQueries
    {
        [JsonProperty("trip")]
        public string Trip { get; set; }
        [JsonProperty("org")]
        public string Org { get; set; }
        [JsonProperty("des")]
        public string Des { get; set; }
        [JsonProperty("tgl_dep")]
        public DateTimeOffset TglDep { get; set; }
        /// <summary>
        /// The C# names Adult, Child and Infant read the "adt", "chd" and "inf" keys; the
        /// attributes, not the names, decide the mapping.
        /// </summary>
        [JsonProperty("adt")]
        public long Adult { get; set; }
        [JsonProperty("chd")]
        public long Child { get; set; }
        [JsonProperty("inf")]
        public long Infant { get; set; }
        [JsonProperty("selectedIDdep")]
        public string SelectedIDdep { get; set; }
    }


    public class ISeat
    {
        [JsonProperty("departure")]
        public TrainSeatDeparture Departure { get; set; }
        [JsonProperty("return")]
        public TrainSeatDeparture Return { get; set; }
    }

    public class TrainSeatDeparture
    {
        [JsonProperty("TrainNo")]
        public string TrainNo { get; set; }
        [JsonProperty("SubClass")]
        public string SubClass { get; set; }
        [JsonProperty("seat_map")]
        public List<TrainSeatMap> SeatMap { get; set; }
    }

    public class TrainSeatMap
    {
        [JsonProperty("kode_wagon")]
        public string KodeWagon { get; set; }
        [JsonProperty("no_wagon")]
        public string NoWagon { get; set; }

        /// <summary>
        /// Strips every non-digit from NoWagon and parses what is left, so all digits join: "K1-12"
        /// gives 112. No digits, or a value beyond long range, leaves 0. NoWagon must be non-null,
        /// since Regex.Replace throws on null input.
        /// </summary>
        [JsonIgnore]
        public long NoWagonInt
        {
            get
            {
                var rgx = new Regex(@"[^\d]");
                long num = 0;
                long.TryParse(rgx.Replace(NoWagon, ""), out num);
                return num;
            }
        }

        [JsonProperty("jml_row")]
        public long JmlRow { get; set; }
        [JsonProperty("jml_col")]
        public long JmlCol { get; set; }
        [JsonProperty("avl")]
        public List<List<string>> Avl { get; set; }
    }
}
