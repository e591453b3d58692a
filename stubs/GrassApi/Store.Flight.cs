// Part of the stand-in for the app's REST backend: the flight seed data (data/flight.json: airports, daily legs with
// their classes and seats, the schedules that join legs, saved passengers) and this run's flight transactions.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GrassApi
{
    public sealed class FlightSeed
    {
        public List<JsonObject> Airports { get; set; }
        public List<FlightLeg> Legs { get; set; }
        /// <summary>
        /// Each schedule is the flight numbers of its legs in order: one for a direct flight, more for a transit.
        /// </summary>
        public List<List<string>> Schedules { get; set; }
        public List<JsonObject> Passengers { get; set; }
    }

    /// <summary>
    /// A leg flown every day at the same time.
    /// </summary>
    public sealed class FlightLeg
    {
        public string No { get; set; }
        public string Org { get; set; }
        public string Des { get; set; }
        public string Etd { get; set; }
        public int Durasi { get; set; }
        public int Bagfree { get; set; }
        public List<FlightFareSeed> Fares { get; set; }
        public string Ac => No.Substring(0, 2);
    }

    /// <summary>
    /// A sub-class: its adult fare and the seats it holds each day.
    /// </summary>
    public sealed class FlightFareSeed
    {
        public string Sub { get; set; }
        public decimal Fare { get; set; }
        public int Seats { get; set; }
    }

    /// <summary>
    /// A leg on a date in one sub-class, as its fare id "FLIGHTNO.SUB.yyyyMMdd" names it.
    /// </summary>
    public sealed class FlightSegment
    {
        public FlightLeg Leg;
        public FlightFareSeed Fare;
        public DateTime Etd;
        public DateTime Eta => Etd.AddMinutes(Leg.Durasi);
        public string Id => Leg.No + "." + Fare.Sub + "." + Etd.ToString("yyyyMMdd");
    }

    public sealed class FlightTransaction
    {
        public long Id;
        public UserRecord User;
        public bool International;
        public int Adt, Chd, Inf;
        public List<FlightSegment> Departure = new List<FlightSegment>();
        public List<FlightSegment> Return = new List<FlightSegment>();
        public JsonArray Passengers;
        public string BuyerName, BuyerPhone, BuyerEmail;
        public decimal TotalFare, Nta;
        public string Pnr;
        /// <summary>
        /// booking, issued or canceled.
        /// </summary>
        public string Status = "booking";
        public DateTime Created, Expired;
        public JsonObject Payment;
    }

    public sealed partial class Store
    {
        FlightSeed _flight;
        public FlightSeed Flight => _flight ??= JsonSerializer.Deserialize<FlightSeed>(File.ReadAllText(Path.Combine(DataDir, "flight.json")), SeedJson);
        public List<FlightTransaction> FlightTransactions { get; } = new List<FlightTransaction>();
        /// <summary>
        /// How long a booking is held before it must be issued.
        /// </summary>
        public TimeSpan FlightTimeLimit { get; set; } = TimeSpan.FromHours(3);

        internal bool IsDomesticAirport(string code)
        {
            return Flight.Airports.Any(a => (string)a["id"] == code && (string)a["country"] == "Indonesia");
        }

        /// <summary>
        /// Each schedule from org to des on the date, as its legs in every sub-class.
        /// </summary>
        internal IEnumerable<List<(FlightLeg leg, DateTime etd)>> FindSchedules(string org, string des, DateTime date)
        {
            foreach (var nos in Flight.Schedules)
            {
                var legs = nos.Select(n => Flight.Legs.First(l => l.No == n)).ToList();
                if (legs[0].Org != org || legs[legs.Count - 1].Des != des)
                    continue;
                var result = new List<(FlightLeg, DateTime)>();
                var at = date.Date;
                foreach (var leg in legs)
                {
                    var etd = at.Date + TimeSpan.Parse(leg.Etd);
                    if (etd < at)
                        etd = etd.AddDays(1);
                    result.Add((leg, etd));
                    at = etd.AddMinutes(leg.Durasi);
                }
                yield return result;
            }
        }

        /// <summary>
        /// Seats left in a sub-class of a leg on a date: its seats less the passengers with a seat (not infants) of every
        /// transaction not canceled.
        /// </summary>
        internal int SeatsLeft(FlightLeg leg, FlightFareSeed fare, DateTime etd)
        {
            var taken = FlightTransactions.Where(t => t.Status != "canceled")
                .Where(t => t.Departure.Concat(t.Return).Any(s => s.Leg == leg && s.Fare == fare && s.Etd.Date == etd.Date))
                .Sum(t => t.Adt + t.Chd);
            return fare.Seats - taken;
        }

        /// <summary>
        /// The segment a fare id names, or null.
        /// </summary>
        internal FlightSegment Segment(string id)
        {
            var p = (id ?? "").Split('.');
            if (p.Length != 3 || !DateTime.TryParseExact(p[2], "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out var date))
                return null;
            var leg = Flight.Legs.FirstOrDefault(l => l.No == p[0]);
            var fare = leg?.Fares.FirstOrDefault(f => f.Sub == p[1]);
            return fare == null ? null : new FlightSegment { Leg = leg, Fare = fare, Etd = date + TimeSpan.Parse(leg.Etd) };
        }

        /// <summary>
        /// What a sub-class costs the passengers: a child pays 75% and an infant 10% of the adult fare.
        /// </summary>
        internal static decimal FarePrice(FlightFareSeed fare, int adt, int chd, int inf)
        {
            return fare.Fare * adt + Math.Round(fare.Fare * 0.75m) * chd + Math.Round(fare.Fare * 0.1m) * inf;
        }

        /// <summary>
        /// What the agent pays the airline: the price less a 3% commission.
        /// </summary>
        internal static decimal FareNta(decimal price) => Math.Round(price * 0.97m);
    }
}
