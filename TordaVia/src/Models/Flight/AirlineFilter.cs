/*
 * Holds a name and a selected flag, one entry in an airline filter list.
 */
using System;
namespace TordaVia.Models.Flight
{
    public class AirlineFilter
    {
        public String Name { get; set; }
        public bool IsSelected { get; set; }
    }
}
