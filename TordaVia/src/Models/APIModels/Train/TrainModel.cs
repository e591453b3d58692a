/*
 * Maps the JSON of a train schedule search reply onto plain objects through Newtonsoft.Json
 * attributes. The reply is a status plus details, and the details carry the echoed query, the
 * departure and return train lists and the server time. The departure and return lists use the
 * same TrainDeparture row type, and each row holds its own fares list. No logic runs here, so
 * every value comes from deserialization.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TordaVia.Models.APIModels.Train
{
    public class TrainScheduleModel
    {
        [JsonProperty("status")]
        public TrainRespStatus Status { get; set; }

        [JsonProperty("details")]
        public TrainScheduleDetails Details { get; set; }
    }

    public class TrainScheduleDetails
    {
        [JsonProperty("queries")]
        public TrainScheduleQueries Queries { get; set; }

        [JsonProperty("schedules")]
        public TrainSchedules Schedules { get; set; }
        [JsonProperty("time")]
        public DateTimeOffset TimeServer { get; set; }
    }

    public class TrainScheduleQueries
    {
        [JsonProperty("trip")]
        public string Trip { get; set; }

        [JsonProperty("org")]
        public string Org { get; set; }

        [JsonProperty("des")]
        public string Des { get; set; }

        /// <summary>
        /// Departure and return dates are read as DateTimeOffset, and the adult, child and infant
        /// counts as longs; a key missing from the reply leaves the default value.
        /// </summary>
        [JsonProperty("tgl_dep")]
        public DateTimeOffset TglDep { get; set; }

        [JsonProperty("adt")]
        public long Adt { get; set; }

        [JsonProperty("chd")]
        public long Chd { get; set; }

        [JsonProperty("inf")]
        public long Inf { get; set; }

        [JsonProperty("tgl_ret")]
        public DateTimeOffset TglRet { get; set; }
    }

    public class TrainSchedules
    {
        [JsonProperty("departure")]
        public List<TrainDeparture> Departure { get; set; }

        [JsonProperty("return")]
        public List<TrainDeparture> Return { get; set; }
    }

    public class TrainDeparture
    {
        [JsonProperty("TrainNo")]
        public string TrainNo { get; set; }

        [JsonProperty("TrainName")]
        public string TrainName { get; set; }

        /// <summary>
        /// The wire keys "STD" and "STA" land in Origin and Destination, so the C# names differ
        /// from the JSON names, and serializing writes the original keys back.
        /// </summary>
        [JsonProperty("STD")]
        public string Origin { get; set; }

        [JsonProperty("STA")]
        public string Destination { get; set; }

        [JsonProperty("ETD")]
        public DateTime Etd { get; set; }

        [JsonProperty("ETA")]
        public DateTime Eta { get; set; }

        [JsonProperty("Fares")]
        public List<TrainFare> Fares { get; set; }
    }
}
