/*
 * Maps an airport record from JSON, where Code comes from key id and the coordinates come from the
 * short keys t and g.
 */
using System;
using Newtonsoft.Json;

namespace TordaVia.Models.Flight
{
    public class Airport
    {
        [JsonProperty("name")]
        public String Name { get; set; }

        [JsonProperty("city")]
        public String City { get; set; }

        [JsonProperty("id")]
        public String Code { get; set; }

        [JsonProperty("country")]
        public String Country { get; set; }

        [JsonProperty("t")]
        public double Latitude { get; set; }

        [JsonProperty("g")]
        public double Longitude { get; set; }
        /// <summary>
        /// Distance and IsDefault carry no attribute, so Json.NET matches them by their own names;
        /// nothing in this class sets them.
        /// </summary>
        public double Distance { get; set; }
        public bool IsDefault { get; set; }
    }
}
