/*
 * One row of a fare breakdown, holding a quantity and a price for an airline and a
 * FlightTraveler.Ages value.
 */
using System;

namespace TordaVia.Models.Flight
{
    public class FlightFareDetail
    {
        public String Airline { get; set; }
        public FlightTraveler.Ages Age { get; set; }
        public int Quantity { get; set; }
        public long Price { get; set; }
    }
}
