/*
 * Plain agenda entry for academy events, with no JSON attributes. Coordinates are kept as strings
 * and Date as a DateTime.
 */
using System;

namespace TordaVia.Models.Academy
{
    public class BRABEVIOAgenda
    {
        public string Description { get; set; }
        public string City { get; set; }
        public string Address { get; set; }
        public DateTime Date { get; set; }
        public string Longitude { get; set; }
        public string Latitude { get; set; }
        public string ImageCover { get; set; }
        public string MapsUrl { get; set; }
        public string PlaceName { get; set; }
        public string TzLabel { get; set; }
    }
}
