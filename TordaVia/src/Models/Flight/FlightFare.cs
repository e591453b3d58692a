/*
 * Holds one fare: an estimated price, an actual price, a class label and an available count.
 */
namespace TordaVia.Models.Flight
{
    public class FlightFare
    {
        public long EstimationPrice { get; set; }
        public long Price { get; set; }
        public string Class { get; set; }
        public long Available { get; set; }
    }
}
