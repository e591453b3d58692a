/*
 * Holds counts of adult guests, child guests and rooms.
 */
namespace TordaVia.Models.Hotel
{
    public class HotelGuest
    {
        public int GuestAdult { get; set; }
        public int GuestChild { get; set; }
        public int Room { get; set; }
    }
}
