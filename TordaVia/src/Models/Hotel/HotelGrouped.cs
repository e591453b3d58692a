/*
 * An observable list of HotelCity items with a short and a long name, used to label one group in a
 * grouped list.
 */
using System;
using System.Collections.ObjectModel;

namespace TordaVia.Models.Hotel
{
    public class HotelGrouped : ObservableCollection<APIModels.Hotel.HotelCity>
    {
        public String ShortName { get; set; }
        public String LongName { get; set; }
    }
}
