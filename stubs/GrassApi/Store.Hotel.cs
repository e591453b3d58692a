// Part of the stand-in for the app's REST backend: the hotels of data/hotel.json (countries, cities, hotels with their
// room types, prices per night and rooms on offer each night) and the hotel bookings of this run.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace GrassApi
{
    public sealed class HotelSeed
    {
        public List<HotelPlace> Countries { get; set; }
        public List<HotelPlace> Cities { get; set; }
        public List<HotelRecord> Hotels { get; set; }
    }

    /// <summary>
    /// A country, or a city with the id of its country.
    /// </summary>
    public sealed class HotelPlace
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Country { get; set; }
    }

    public sealed class HotelRecord
    {
        public string Code { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// The city's id.
        /// </summary>
        public string City { get; set; }
        public int Star { get; set; }
        public string Address { get; set; }
        public string Email { get; set; }
        public List<string> Images { get; set; }
        public List<string> Facilities { get; set; }
        public List<string> Policy { get; set; }
        public Dictionary<string, string> Description { get; set; }
        public List<HotelRoomRecord> Rooms { get; set; }
    }

    public sealed class HotelRoomRecord
    {
        public string Id { get; set; }
        public string Characteristic { get; set; }
        public string Bed { get; set; }
        public string Board { get; set; }
        /// <summary>
        /// The price of a night; Estimation, when lower, is what is charged.
        /// </summary>
        public decimal Price { get; set; }
        public decimal Estimation { get; set; }
        /// <summary>
        /// Rooms of this type on offer each night.
        /// </summary>
        public int Allotment { get; set; }

        public decimal Charged => Estimation > 1 && Estimation < Price ? Estimation : Price;
        /// <summary>
        /// What the agent pays the hotel: the charged price less a 5% commission.
        /// </summary>
        public decimal Nta => decimal.Round(Charged * 0.95m);
    }

    public sealed class HotelBookingRecord
    {
        public long Id { get; set; }
        public string Number { get; set; }
        public long UserId { get; set; }
        public HotelRecord Hotel { get; set; }
        public DateTime Checkin { get; set; }
        public DateTime Checkout { get; set; }
        public int Adult { get; set; }
        public int Child { get; set; }
        /// <summary>
        /// One room type per booked room.
        /// </summary>
        public List<HotelRoomRecord> Rooms { get; set; }
        public string Title { get; set; }
        public string Name { get; set; }
        public string Phone { get; set; }
        public string Note { get; set; }
        public decimal Total { get; set; }
        public decimal Nta { get; set; }
        public DateTimeOffset CreatedAt { get; set; }
        public DateTimeOffset UpdatedAt { get; set; }
        /// <summary>
        /// The time limit for paying.
        /// </summary>
        public DateTimeOffset Expired { get; set; }
        /// <summary>
        /// "booking" (waiting for payment), "issued" (paid through the gateway, voucher out) or "expired".
        /// </summary>
        public string Status { get; set; }
        public string VoucherNumber { get; set; }
    }

    public sealed partial class Store
    {
        HotelSeed _hotel;
        /// <summary>
        /// The time a booking waits for its payment.
        /// </summary>
        public TimeSpan HotelPayLimit { get; set; } = TimeSpan.FromMinutes(30);
        /// <summary>
        /// The time the prices of a hotel detail are held while the guest books.
        /// </summary>
        public TimeSpan HotelHoldLimit { get; set; } = TimeSpan.FromMinutes(20);
        public List<HotelBookingRecord> HotelBookings { get; } = new List<HotelBookingRecord>();

        public HotelSeed Hotel => _hotel ?? (_hotel = JsonSerializer.Deserialize<HotelSeed>(File.ReadAllText(Path.Combine(DataDir, "hotel.json")), SeedJson));

        internal HotelPlace HotelCity(string id) => Hotel.Cities.FirstOrDefault(c => c.Id == id);

        internal HotelPlace HotelCountry(string id) => Hotel.Countries.FirstOrDefault(c => c.Id == id);

        /// <summary>
        /// Rooms of a type still free on every night from checkin to checkout: its allotment less the rooms of the
        /// bookings still held (waiting for payment or issued) that share a night with it.
        /// </summary>
        internal int RoomsLeft(HotelRoomRecord room, DateTime checkin, DateTime checkout)
        {
            return room.Allotment - HotelBookings
                .Where(b => b.Checkin < checkout && checkin < b.Checkout && HotelStatus(b) != "expired")
                .Sum(b => b.Rooms.Count(r => r.Id == room.Id));
        }

        /// <summary>
        /// The booking's status now: a booking past its time limit has expired, unless its payment came in (which
        /// issued it); its open payment is then cancelled.
        /// </summary>
        internal string HotelStatus(HotelBookingRecord b)
        {
            if (b.Status == "booking" && DateTimeOffset.Now > b.Expired)
            {
                b.Status = "expired";
                b.UpdatedAt = DateTimeOffset.Now;
                CancelPayment(b.Id.ToString());
            }
            return b.Status;
        }
    }
}
