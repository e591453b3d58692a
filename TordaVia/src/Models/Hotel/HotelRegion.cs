/*
 * Holds a city, its country and a count of hotels.
 */
namespace TordaVia.Models.Hotel
{
    public class HotelRegion
    {
        public string City { get; set; }
        public string Country { get; set; }
        public int HotelCount { get; set; }
    }
}
