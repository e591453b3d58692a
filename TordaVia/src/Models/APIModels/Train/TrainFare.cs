/*
 * Holds one fare option of a train search result, read from JSON by Newtonsoft. Price and seat
 * fields use explicit keys, while TrainNo, TrainName, Origin, Destination, Etd and Eta map by
 * their own names. Getter-only properties turn SeatAvb and the two times into text, a
 * Xamarin.Forms Color and an opacity value for display.
 */
using System;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TordaVia.Models.APIModels.Train
{
    public class TrainFare
    {
        [JsonProperty("SubClass")]
        public string SubClass { get; set; }

        [JsonProperty("Class")]
        public string Class { get; set; }

        [JsonProperty("SeatAvb")]
        public long SeatAvb { get; set; }

        [JsonProperty("TotalFare")]
        public long TotalFare { get; set; }

        [JsonProperty("priceAdt")]
        public long PriceAdt { get; set; }

        [JsonProperty("priceChd")]
        public long PriceChd { get; set; }

        [JsonProperty("priceInf")]
        public long PriceInf { get; set; }

        [JsonProperty("admin")]
        public long Admin { get; set; }

        [JsonProperty("commission")]
        public long Commission { get; set; }

        [JsonProperty("fare_id")]
        public string FareId { get; set; }

        public string TrainNo { get; set; }

        /// <summary>
        /// Three bands: 0 gives "HABIS", above 50 gives "TERSEDIA", and anything else shows the
        /// count, so SeatAvb 12 yields "Sisa 12". Negative counts also fall to that last case.
        /// </summary>
        public string AvailabilityLabel
        {
            get
            {
                if (SeatAvb == 0)
                    return "HABIS";

                if (SeatAvb > 50)
                    return "TERSEDIA";

                return $"Sisa {SeatAvb}";
            }
        }

        /// <summary>
        /// Uses the same thresholds as AvailabilityLabel, but only counts above 50 are Green; zero
        /// and 1 to 50 both return DarkRed.
        /// </summary>
        public Color AvailabilityLabelColor
        {
            get
            {
                if (this.SeatAvb == 0)
                    return Color.DarkRed;

                if (SeatAvb > 50)
                    return Color.Green;

                return Color.DarkRed;
            }
        }

        public string TrainName { get; set; }

        public string Origin { get; set; }

        public string Destination { get; set; }

        public DateTime Etd { get; set; }

        public DateTime Eta { get; set; }

        /// <summary>
        /// Halves opacity only when SeatAvb is exactly 0.
        /// </summary>
        public double AvbVisibility
        {
            get
            {
                if (SeatAvb == 0)
                    return .5;
                return 1;
            }
        }


        public string OriginCity { get { return Origin; } }
        public string DestinationCity { get { return Destination; } }

        /// <summary>
        /// Subtracts Etd from Eta and prints only the Hours and Minutes parts, so 08:15 to 11:05
        /// gives "2j50m".
        /// </summary>
        public string Duration
        {
            get
            {
                var timeSpan = Eta - Etd;

                return $"{timeSpan.Hours}j{timeSpan.Minutes}m";
            }
        }
    }
}
