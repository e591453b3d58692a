// Part of the stand-in for the app's REST backend: train stations and daily schedules with their fares and wagons
// (seed data data/train_stations.json, data/train_schedules.json), the seats taken per train and date, and the
// tickets issued in this run, paid from the deposit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;

namespace GrassApi
{
    public sealed class StationRecord
    {
        public string StationCode { get; set; }
        public string StationName { get; set; }
        public string CityName { get; set; }
        public double BusinessLat { get; set; }
        public double BusinessLong { get; set; }
    }

    public sealed class TrainRecord
    {
        public string TrainNo { get; set; }
        public string TrainName { get; set; }
        public string Org { get; set; }
        public string Des { get; set; }
        public string Etd { get; set; }
        public string Eta { get; set; }
        public List<TrainFareRecord> Fares { get; set; }
    }

    public sealed class TrainFareRecord
    {
        public string Class { get; set; }
        public string SubClass { get; set; }
        public string WagonCode { get; set; }
        public decimal PriceAdt { get; set; }
        public decimal PriceChd { get; set; }
        public decimal PriceInf { get; set; }
        public List<WagonRecord> Wagons { get; set; }
        public int Sold { get; set; }
    }

    public sealed class WagonRecord
    {
        public int Rows { get; set; }
        public int Cols { get; set; }
    }

    /// <summary>
    /// One train on one date with one fare: what a fare_id names.
    /// </summary>
    public sealed class TrainTrip
    {
        public TrainRecord Train;
        public TrainFareRecord Fare;
        public DateTime Date;
        public string FareId => Train.TrainNo + "-" + Fare.SubClass + "-" + Date.ToString("yyyyMMdd");
        public DateTime Etd => Date + TimeSpan.Parse(Train.Etd);
        public DateTime Eta => Date.AddDays(TimeSpan.Parse(Train.Eta) < TimeSpan.Parse(Train.Etd) ? 1 : 0) + TimeSpan.Parse(Train.Eta);
    }

    public sealed class TrainPaxRecord
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public string IdentityNumber { get; set; }
        public string Phone { get; set; }
        /// <summary>
        /// "EKS-1-3A" (wagon code, wagon number, seat) per leg; null for an infant.
        /// </summary>
        public string SeatDeparture { get; set; }
        public string SeatReturn { get; set; }
    }

    public sealed class TrainLegRecord
    {
        public string DepartReturnId { get; set; }
        public TrainTrip Trip { get; set; }
        public decimal Paxpaid { get; set; }
        public decimal Admin { get; set; }
        public string Status { get; set; }
        public string Pnr { get; set; }
    }

    public sealed class TrainTransactionRecord
    {
        public long Id { get; set; }
        public long UserId { get; set; }
        public DateTimeOffset CreatedAt { get; set; }
        public int Adt { get; set; }
        public int Chd { get; set; }
        public int Inf { get; set; }
        public decimal TotalFare { get; set; }
        public string BuyerName { get; set; }
        public string BuyerPhone { get; set; }
        public string BuyerEmail { get; set; }
        public List<TrainLegRecord> Legs { get; set; } = new List<TrainLegRecord>();
        public List<TrainPaxRecord> Passengers { get; set; } = new List<TrainPaxRecord>();
        public string TripTypeId => Legs.Count > 1 ? "r" : "o";
    }

    public sealed partial class Store
    {
        /// <summary>
        /// Admin fee per leg of a ticket.
        /// </summary>
        public const decimal TrainAdmin = 7500;

        List<StationRecord> _stations;
        List<TrainRecord> _trains;
        public List<TrainTransactionRecord> TrainTransactions { get; } = new List<TrainTransactionRecord>();
        /// <summary>
        /// Seats taken by this run's tickets, by fare id: "EKS-1-3A".
        /// </summary>
        readonly Dictionary<string, HashSet<string>> _trainSeatsTaken = new Dictionary<string, HashSet<string>>();

        T Seed<T>(string name) => JsonSerializer.Deserialize<T>(File.ReadAllText(Path.Combine(DataDir, name)), SeedJson);

        public List<StationRecord> Stations => _stations ??= Seed<List<StationRecord>>("train_stations.json");
        public List<TrainRecord> Trains => _trains ??= Seed<List<TrainRecord>>("train_schedules.json");

        internal StationRecord Station(string code) => Stations.FirstOrDefault(s => string.Equals(s.StationCode, code, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// The trains from org to des on that date that have not left yet.
        /// </summary>
        internal IEnumerable<TrainRecord> TrainsOn(string org, string des, DateTime date)
        {
            return Trains.Where(t => string.Equals(t.Org, org, StringComparison.OrdinalIgnoreCase) && string.Equals(t.Des, des, StringComparison.OrdinalIgnoreCase)
                && date.Date + TimeSpan.Parse(t.Etd) > DateTime.Now).OrderBy(t => TimeSpan.Parse(t.Etd));
        }

        /// <summary>
        /// The trip a fare id names, or null.
        /// </summary>
        internal TrainTrip Trip(string fareId)
        {
            var p = (fareId ?? "").Split('-');
            if (p.Length != 3 || !DateTime.TryParseExact(p[2], "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out var date))
                return null;
            var train = Trains.FirstOrDefault(t => t.TrainNo == p[0]);
            var fare = train?.Fares.FirstOrDefault(f => f.SubClass == p[1]);
            return fare == null ? null : new TrainTrip { Train = train, Fare = fare, Date = date };
        }

        /// <summary>
        /// Every seat of the fare's wagons in order ("EKS-1-1A", "EKS-1-1B", ...), with whether it is free: the first
        /// Sold seats and those of this run's tickets are taken.
        /// </summary>
        internal List<(string Seat, bool Free)> Seats(TrainTrip trip)
        {
            var taken = _trainSeatsTaken.TryGetValue(trip.FareId, out var t) ? t : new HashSet<string>();
            var seats = new List<(string, bool)>();
            for (int w = 0; w < trip.Fare.Wagons.Count; w++)
                for (int r = 1; r <= trip.Fare.Wagons[w].Rows; r++)
                    for (int c = 0; c < trip.Fare.Wagons[w].Cols; c++)
                    {
                        var seat = $"{trip.Fare.WagonCode}-{w + 1}-{r}{(char)('A' + c)}";
                        seats.Add((seat, seats.Count >= trip.Fare.Sold && !taken.Contains(seat)));
                    }
            return seats;
        }

        internal int SeatsLeft(TrainTrip trip) => Seats(trip).Count(s => s.Free);

        /// <summary>
        /// The price of a leg for these passengers, admin included.
        /// </summary>
        internal static decimal TrainPrice(TrainFareRecord f, int adt, int chd, int inf) => f.PriceAdt * adt + f.PriceChd * chd + f.PriceInf * inf + TrainAdmin;

        /// <summary>
        /// Seats the passengers on each leg (a seat asked for must be free; the others take the first free ones), takes
        /// the price from the deposit and keeps the ticket. Returns the ticket, or null with the reason.
        /// </summary>
        internal TrainTransactionRecord IssueTrain(UserRecord user, List<TrainTrip> trips, List<TrainPaxRecord> pax, int adt, int chd, int inf, out string error)
        {
            error = null;
            var seated = pax.Where(p => p.Type != "inf").ToList();
            var plans = new List<List<string>>();
            foreach (var trip in trips)
            {
                var free = Seats(trip).Where(s => s.Free).Select(s => s.Seat).ToList();
                var asked = seated.Select(p => trip == trips[0] ? p.SeatDeparture : p.SeatReturn).ToList();
                var plan = new List<string>();
                foreach (var seat in asked)
                {
                    if (string.IsNullOrEmpty(seat))
                    {
                        plan.Add(null);
                        continue;
                    }
                    if (!free.Contains(seat) || plan.Contains(seat))
                    {
                        error = $"Kursi {seat} di {trip.Train.TrainName} sudah terisi, silahkan pilih kursi lain";
                        return null;
                    }
                    plan.Add(seat);
                }
                free.RemoveAll(plan.Contains);
                if (free.Count < plan.Count(s => s == null))
                {
                    error = $"Kursi {trip.Train.TrainName} {trip.Fare.Class} tidak cukup";
                    return null;
                }
                for (int i = 0; i < plan.Count; i++)
                    if (plan[i] == null)
                    {
                        plan[i] = free[0];
                        free.RemoveAt(0);
                    }
                plans.Add(plan);
            }
            var total = trips.Sum(t => TrainPrice(t.Fare, adt, chd, inf));
            var route = string.Join(", ", trips.Select(t => $"{t.Train.TrainName} {t.Train.Org}-{t.Train.Des} {t.Date:dd-MM-yyyy}"));
            if (!Charge(user, total, $"train|Tiket kereta {route}|{7000001 + TrainTransactions.Count}"))
            {
                error = "Saldo deposit tidak mencukupi untuk pembayaran " + Wire.Rupiah(total);
                return null;
            }
            var tx = new TrainTransactionRecord
            {
                Id = 7000001 + TrainTransactions.Count,
                UserId = user.Id,
                CreatedAt = DateTimeOffset.Now,
                Adt = adt,
                Chd = chd,
                Inf = inf,
                TotalFare = total,
                BuyerName = pax[0].Name,
                BuyerPhone = pax[0].Phone,
                BuyerEmail = user.Email,
                Passengers = pax,
            };
            for (int l = 0; l < trips.Count; l++)
            {
                if (!_trainSeatsTaken.TryGetValue(trips[l].FareId, out var taken))
                    _trainSeatsTaken[trips[l].FareId] = taken = new HashSet<string>();
                for (int i = 0; i < seated.Count; i++)
                {
                    taken.Add(plans[l][i]);
                    if (l == 0)
                        seated[i].SeatDeparture = plans[l][i];
                    else
                        seated[i].SeatReturn = plans[l][i];
                }
                tx.Legs.Add(new TrainLegRecord
                {
                    DepartReturnId = l == 0 ? "d" : "r",
                    Trip = trips[l],
                    Paxpaid = TrainPrice(trips[l].Fare, adt, chd, inf),
                    Admin = TrainAdmin,
                    Status = "issued",
                    Pnr = new string(Enumerable.Range(0, 6).Select(_ => "ABCDEFGHJKLMNPQRSTUVWXYZ23456789"[RandomNumberGenerator.GetInt32(32)]).ToArray()),
                });
            }
            for (int i = 0; i < pax.Count; i++)
                pax[i].Id = tx.Id * 10 + i;
            TrainTransactions.Add(tx);
            return tx;
        }
    }
}
