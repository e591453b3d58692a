/*
 * Maps a hotel search response made of country, city and hotel matches, and flattens those matches
 * into one typed list for display.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TordaVia.Models.Hotel
{
    public class HotelSearchStatus
    {
        public int code { get; set; }
        public String confirm { get; set; }
        public List<String> message { get; set; }
    }

    public class HotelSearchItem
    {
        public String id { get; set; }
        public String code { get; set; }
        public String name { get; set; }
        public String city { get; set; }
        public String country { get; set; }
        public int Type { get; set; }
        public String Subtitle { get; set; }
    }

    public class HotelSearchDetails
    {
        public List<HotelSearchItem> country { get; set; }
        public List<HotelSearchItem> city { get; set; }
        public List<HotelSearchItem> hotel { get; set; }

        /// <summary>
        /// Builds a new list on each read, ordered countries, then cities, then hotels. It stamps
        /// Type 3, 2 or 1 and a subtitle onto the same item objects, so the source lists see those
        /// changes too. A hotel with city Bandung and country Indonesia gets the subtitle "Bandung,
        /// Indonesia", and a city with no country gets an empty subtitle. Any null or empty part
        /// list is skipped.
        /// </summary>
        public List<HotelSearchItem> Items { 
            get 
            {
                List<HotelSearchItem> itm = this.country?.ToList().Select(c=> { c.Type = 3; c.Subtitle = ""; return c; }).ToList();
                if (itm == null)
                    itm = new List<HotelSearchItem>();
                
                if(this.city != null && this.city.Count > 0)
                    itm.AddRange(this.city.Select(c => { c.Type = 2; c.Subtitle = (c.country??""); return c; }));
                
                if(this.hotel != null && this.hotel.Count > 0)
                    itm.AddRange(this.hotel.Select(c => { c.Type = 1; c.Subtitle = c.city + ", " + c.country; return c; }));
                
                return itm;
            } 
        }
    }

    public class HotelSearchResult
    {
        public HotelSearchStatus status { get; set; }
        public HotelSearchDetails details { get; set; }
    }
}
