/*
 * Maps a train station record from snake_case JSON keys: name, code, coordinates, type, city and
 * label.
 */
using System;
using Newtonsoft.Json;

namespace TordaVia.Models.Train
{
    public class TrainStation
    {
        [JsonProperty("station_name")]
        public string StationName { get; set; }

        [JsonProperty("station_code")]
        public string StationCode { get; set; }

        [JsonProperty("business_lat")]
        public double BusinessLat { get; set; }

        [JsonProperty("business_long")]
        public double BusinessLong { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("city_name")]
        public string CityName { get; set; }

        [JsonProperty("label")]
        public string Label { get; set; }

        /// <summary>
        /// Has no attribute and is not filled by this class; Json.NET matches it by name if the
        /// input carries it.
        /// </summary>
        public double Distance { get; set; }
    }
}
