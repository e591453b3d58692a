/*
 * Holds a room's name, description, price and a list of image strings.
 */
using System;
using System.Collections.Generic;

namespace TordaVia.Models.Hotel
{
    public class Room
    {
        public String Name { get; set; }
        public String Description { get; set; }
        public Int64 Price { get; set; }
        public List<String> Images { get; set; }
    }
}
