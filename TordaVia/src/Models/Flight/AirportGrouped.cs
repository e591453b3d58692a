/*
 * An observable list of airports that also carries a long and a short name, so a grouped list can
 * label each group.
 */
using System;
using System.Collections.ObjectModel;

namespace TordaVia.Models.Flight
{
    public class AirportGrouped : ObservableCollection<Airport>
    {
        public String LongName { get; set; }
        public String ShortName { get; set; }
    }
}
