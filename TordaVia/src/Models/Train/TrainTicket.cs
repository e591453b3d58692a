/*
 * Holds one train offer: boarding and departure times and stations, travel time as text, price,
 * remaining seats, vendor logo, train name and class.
 */
using System;

namespace TordaVia.Models.Train
{
    public class TrainTicket
    {
        public DateTime BoardingTime { get; set; }
        public DateTime DepartureTime { get; set; }
        public String BoardingStation { get; set; }
        public String DepartureStation { get; set; }
        public String TravelTime { get; set; }
        public long Price { get; set; }
        public int Remaining { get; set; }
        public String VendorLogo { get; set; }
        public String TrainName { get; set; }
        public Classes Class { get; set;}

        /// <summary>
        /// A new ticket's Class defaults to Economy, the first member.
        /// </summary>
        public enum Classes
        {
            Economy, Businesse, Executive
        }
    }
}
