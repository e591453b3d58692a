/*
 * Plain data for a hotel: name, location, description, price, star count, and lists of image
 * strings, amenities and Room entries. Nothing here fills or checks the lists, so any of them may
 * be null.
 */
using System;
using System.Collections.Generic;

namespace TordaVia.Models.Hotel
{
    public class Hotel
    {
        public string Name { get; set; }
        public string Location { get; set; }
        public string Description { get; set; }
        public Int64 Price { get; set; }
        public List<string> Images { get; set; }
        public int Stars { get; set; }
        public List<string> Amenities { get; set; }
        public List<Room> Rooms { get; set; }
    }
}
