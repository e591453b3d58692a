// Part of the stand-in for the app's REST backend: Pelni ships. Seed data data/ship.json (harbours; weekly sailings
// with their classes, seats for men and women and fares; the admin fee and the member's commission of a booking); in
// memory the bookings issued in this run, which take their seats and their price from the deposit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;

namespace GrassApi
{
    public sealed class HarbourRecord
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }

    public sealed class ShipClassRecord
    {
        public string Class { get; set; }
        public string Subclass { get; set; }
        public int SeatsM { get; set; }
        public int SeatsF { get; set; }
        public long PriceAdt { get; set; }
        public long PriceInf { get; set; }
    }

    /// <summary>
    /// A ship that leaves org for des at the time "depart" on each of its weekdays (0 = Sunday) and takes "hours".
    /// </summary>
    public sealed class SailingRecord
    {
        public long Id { get; set; }
        public string ShipNo { get; set; }
        public string ShipName { get; set; }
        public string Org { get; set; }
        public string Des { get; set; }
        public List<int> Weekdays { get; set; } = new List<int>();
        public string Depart { get; set; }
        public int Hours { get; set; }
        public List<ShipClassRecord> Classes { get; set; } = new List<ShipClassRecord>();
    }

    sealed class ShipSeed
    {
        public long Admin { get; set; }
        public long Commission { get; set; }
        public List<HarbourRecord> Harbours { get; set; }
        public List<SailingRecord> Sailings { get; set; }
    }

    /// <summary>
    /// One class of one sailing on one day, as its fare id names it ("sailing-yyyyMMdd-class-subclass").
    /// </summary>
    public sealed class ShipTrip
    {
        public string FareId { get; set; }
        public SailingRecord Sailing { get; set; }
        public ShipClassRecord Class { get; set; }
        public DateTime Etd { get; set; }
        public DateTime Eta => Etd.AddHours(Sailing.Hours);
    }

    public sealed class ShipPaxRecord
    {
        public long Id { get; set; }
        public string Title { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// adt or inf.
        /// </summary>
        public string Type { get; set; }
        public string IdentityNumber { get; set; }
        public string BirthDate { get; set; }
    }

    public sealed class ShipTransaction
    {
        public long Id { get; set; }
        public long UserId { get; set; }
        public ShipTrip Trip { get; set; }
        public int AdtM { get; set; }
        public int AdtF { get; set; }
        public int Inf { get; set; }
        public long TotalFare { get; set; }
        public long Admin { get; set; }
        public long Commission { get; set; }
        /// <summary>
        /// What the buyer pays: the fares and the admin fee.
        /// </summary>
        public long Paxpaid => TotalFare + Admin;
        /// <summary>
        /// What the deposit paid: the price less the member's commission.
        /// </summary>
        public long Nta => Paxpaid - Commission;
        public string Status { get; set; }
        public string Pnr { get; set; }
        public DateTimeOffset CreatedAt { get; set; }
        public List<ShipPaxRecord> Passengers { get; set; } = new List<ShipPaxRecord>();
        public string BuyerName { get; set; }
        public string BuyerEmail { get; set; }
        public string BuyerPhone { get; set; }
    }

    public sealed partial class Store
    {
        ShipSeed _ship;
        public List<ShipTransaction> ShipTransactions { get; } = new List<ShipTransaction>();

        ShipSeed Ship => _ship ?? (_ship = JsonSerializer.Deserialize<ShipSeed>(File.ReadAllText(Path.Combine(DataDir, "ship.json")), SeedJson));

        public List<HarbourRecord> Harbours => Ship.Harbours;
        public long ShipAdmin => Ship.Admin;
        public long ShipCommission => Ship.Commission;

        internal HarbourRecord Harbour(string code) => Ship.Harbours.FirstOrDefault(h => h.Code == code);

        /// <summary>
        /// The sailings from org to des leaving on the day, each class with its fare id.
        /// </summary>
        internal List<ShipTrip> ShipTrips(string org, string des, DateTime day)
        {
            return Ship.Sailings.Where(s => s.Org == org && s.Des == des && s.Weekdays.Contains((int)day.DayOfWeek))
                .SelectMany(s => s.Classes.Select(c => new ShipTrip
                {
                    FareId = $"{s.Id}-{day:yyyyMMdd}-{c.Class}-{c.Subclass}",
                    Sailing = s,
                    Class = c,
                    Etd = day.Date + TimeSpan.Parse(s.Depart, CultureInfo.InvariantCulture),
                })).ToList();
        }

        internal ShipTrip ShipTrip(string fareId)
        {
            var parts = (fareId ?? "").Split('-');
            if (parts.Length != 4 || !DateTime.TryParseExact(parts[1], "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var day))
                return null;
            var sailing = Ship.Sailings.FirstOrDefault(s => s.Id.ToString() == parts[0]);
            return sailing == null ? null : ShipTrips(sailing.Org, sailing.Des, day).FirstOrDefault(t => t.FareId == fareId);
        }

        /// <summary>
        /// Seats for men and for women still free on the trip.
        /// </summary>
        internal (int M, int F) SeatsLeft(ShipTrip trip)
        {
            var taken = ShipTransactions.Where(t => t.Trip.FareId == trip.FareId && t.Status == "issued").ToList();
            return (trip.Class.SeatsM - taken.Sum(t => t.AdtM), trip.Class.SeatsF - taken.Sum(t => t.AdtF));
        }

        internal long ShipFare(ShipTrip trip, int adults, int infants) => adults * trip.Class.PriceAdt + infants * trip.Class.PriceInf;

        /// <summary>
        /// Issues the trip for the passengers: checks the seats, takes the price less the commission from the deposit
        /// and gives the booking a code. Null with the reason when it can't.
        /// </summary>
        internal ShipTransaction IssueShip(UserRecord user, ShipTrip trip, int adtM, int adtF, int inf, List<ShipPaxRecord> pax, out string error)
        {
            var left = SeatsLeft(trip);
            if (left.M < adtM || left.F < adtF)
            {
                error = "Kursi tidak mencukupi";
                return null;
            }
            var tx = new ShipTransaction
            {
                Id = 1480000 + ShipTransactions.Count + 1,
                UserId = user.Id,
                Trip = trip,
                AdtM = adtM,
                AdtF = adtF,
                Inf = inf,
                TotalFare = ShipFare(trip, adtM + adtF, inf),
                Admin = Ship.Admin,
                Commission = Ship.Commission,
                Status = "issued",
                CreatedAt = DateTimeOffset.Now,
                Passengers = pax,
                BuyerName = user.Name,
                BuyerEmail = user.Email,
                BuyerPhone = user.MemberPhone,
            };
            var route = Harbour(trip.Sailing.Org)?.Name + " - " + Harbour(trip.Sailing.Des)?.Name;
            if (!Charge(user, tx.Nta, $"pelni|{trip.Sailing.ShipName} {route}|{tx.Id}"))
            {
                error = "Saldo deposit tidak mencukupi";
                return null;
            }
            const string letters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
            tx.Pnr = new string(Enumerable.Range(0, 6).Select(_ => letters[RandomNumberGenerator.GetInt32(letters.Length)]).ToArray());
            for (int i = 0; i < pax.Count; i++)
                pax[i].Id = tx.Id * 10 + i + 1;
            ShipTransactions.Add(tx);
            error = null;
            return tx;
        }
    }
}
