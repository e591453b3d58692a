/*
 * One room slot in a booking form. Until a HotelRoom is chosen it shows Pilih Kamar and a price of
 * 0; after that it shows the room's characteristic and bed joined by " - ", and the room's price.
 */
using System;
using TordaVia.Models.APIModels.Hotel;

namespace TordaVia.Models.Hotel
{
    public class HotelRoomSelector
    {
        public String Label { get; set; }
        public int Id { get; set; }
        public HotelRoom Room { get; set; }

        public String Description { 
            get
            {
                return this.Room != null ? this.Room.Characteristic + " - " + this.Room.Bed : "Pilih Kamar";
            } 
        }

        public Double PriceLabel { 
            get
            {
                return this.Room == null ? 0 : this.Room.Price;
            } 
        
        }
    }
}
