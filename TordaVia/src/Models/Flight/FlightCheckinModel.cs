/*
 * A check-in entry with a logo, name and links; LogoUri builds a new Uri on each read and throws
 * if Logo is null or not an absolute URI.
 */
using System;
namespace TordaVia.Models.Flight
{
    public class FlightCheckinModel
    {
        public String Logo { get; set; }
        public Uri LogoUri => new Uri(Logo);
        public String Name { get; set; }
        public String HelpUrl { get; set; }
        public String CheckinUrl { get; set; }
        public String Desc => "Checkin Tiket " + Name;
    }
}
