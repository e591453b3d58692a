/*
 * Links a FlightTraveler to a chosen train seat, with wagon number, seat id, wagon class, a
 * selection flag and a vertical position; Seat.Owner points back to this object.
 */
namespace TordaVia.Models.Train
{
    public class TravelerSeat
    {
        public TordaVia.Models.Flight.FlightTraveler Traveler { get; set; }
        public int WagonNumber { get; set; }
        public string SeatId { get; set; }
        public string WagonClass { get; set; }
        public bool IsSelected { get; set; }

        public TordaVia.Models.Train.Seat Seat { get; set; }

        public double PosY { get; set; }
    }
}
