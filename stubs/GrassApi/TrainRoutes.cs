// Part of the stand-in for the app's REST backend: train stations, schedules with their fares and seats left, seat
// maps, issuing a ticket paid from the deposit, this run's reports and their detail, and the ticket's receipt (a
// small PDF made from the record, served from the base address as the app asks for it).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using static GrassApi.Wire;

namespace GrassApi
{
    internal static class TrainRoutes
    {
        public static void Map(RouteGroupBuilder rest, Store store, IEndpointRouteBuilder root)
        {
            rest.MapGet("/trains/stations", () =>
            {
                lock (store.Sync)
                {
                    return Results.Json(store.Stations.Select(s => new JsonObject
                    {
                        ["station_code"] = s.StationCode,
                        ["station_name"] = s.StationName,
                        ["city_name"] = s.CityName,
                        ["business_lat"] = s.BusinessLat,
                        ["business_long"] = s.BusinessLong,
                    }));
                }
            });

            rest.MapSignedIn("/trains/get_schedule", store, (s, b, req) =>
            {
                string org = Str(b, "org"), des = Str(b, "des");
                var round = Str(b, "trip") == "RoundTrip";
                if (store.Station(org) == null || store.Station(des) == null)
                    return Reply(400, "Stasiun asal atau tujuan tidak dikenal");
                if (string.Equals(org, des, StringComparison.OrdinalIgnoreCase))
                    return Reply(400, "Stasiun asal dan tujuan tidak boleh sama");
                if (!Day(b, "tgl_dep", out var dep) || dep < DateTime.Today)
                    return Reply(400, "Tanggal berangkat sudah lewat");
                var ret = DateTime.MinValue;
                if (round && (!Day(b, "tgl_ret", out ret) || ret < dep))
                    return Reply(400, "Tanggal pulang harus sama atau setelah tanggal berangkat");
                if (!Counts(b, out var adt, out var chd, out var inf))
                    return Reply(400, "Jumlah penumpang tidak valid");
                var queries = new JsonObject
                {
                    ["trip"] = Str(b, "trip"), ["org"] = org, ["des"] = des, ["tgl_dep"] = dep.ToString("yyyy-MM-dd"),
                    ["adt"] = adt, ["chd"] = chd, ["inf"] = inf,
                };
                if (round)
                    queries["tgl_ret"] = ret.ToString("yyyy-MM-dd");
                return Reply(200, "OK", new JsonObject
                {
                    ["queries"] = queries,
                    ["schedules"] = new JsonObject
                    {
                        ["departure"] = Schedules(store, org, des, dep, adt, chd, inf),
                        ["return"] = round ? Schedules(store, des, org, ret, adt, chd, inf) : new JsonArray(),
                    },
                    ["time"] = Time(DateTimeOffset.Now),
                });
            });

            rest.MapSignedIn("/trains/get_seat", store, (s, b, req) =>
            {
                var dep = store.Trip(Str(b, "fare_departure_id"));
                var ret = Str(b, "fare_return_id") == null ? null : store.Trip(Str(b, "fare_return_id"));
                if (dep == null || (Str(b, "fare_return_id") != null && ret == null))
                    return Reply(404, "Jadwal kereta tidak ditemukan");
                return Reply(200, "OK", new JsonObject
                {
                    ["queries"] = new JsonObject { ["trip"] = Str(b, "trip"), ["org"] = dep.Train.Org, ["des"] = dep.Train.Des, ["tgl_dep"] = dep.Date.ToString("yyyy-MM-dd") },
                    ["seat"] = new JsonObject { ["departure"] = SeatMap(store, dep), ["return"] = ret == null ? null : SeatMap(store, ret) },
                });
            });

            rest.MapSignedIn("/trains/booking_issued", store, (s, b, req) =>
            {
                var trips = new[] { Str(b, "fare_departure_id"), Str(b, "fare_return_id") }.Where(id => id != null).Select(store.Trip).ToList();
                if (trips.Count == 0 || trips.Contains(null))
                    return Reply(404, "Jadwal kereta tidak ditemukan", null, 404);
                if (trips.Any(t => t.Etd <= DateTime.Now))
                    return Reply(400, "Kereta sudah berangkat", null, 400);
                if (!Counts(b, out var adt, out var chd, out var inf))
                    return Reply(400, "Jumlah penumpang tidak valid", null, 400);
                var pax = new List<TrainPaxRecord>();
                for (int i = 0; i < adt + chd + inf; i++)
                {
                    var p = new TrainPaxRecord
                    {
                        Name = Str(b, "name_" + i)?.Trim(),
                        Type = i < adt ? "adt" : i < adt + chd ? "chd" : "inf",
                        IdentityNumber = Str(b, "identity_number_" + i)?.Trim(),
                        Phone = Str(b, "phone_" + i)?.Trim(),
                        SeatDeparture = Str(b, "seat_departure_" + i),
                        SeatReturn = Str(b, "seat_return_" + i),
                    };
                    if (string.IsNullOrEmpty(p.Name))
                        return Reply(400, $"Nama penumpang {i + 1} belum diisi", null, 400);
                    if (p.Type == "adt" && string.IsNullOrEmpty(p.IdentityNumber))
                        return Reply(400, $"Nomor identitas penumpang {i + 1} belum diisi", null, 400);
                    pax.Add(p);
                }
                var tx = store.IssueTrain(s.User, trips, pax, adt, chd, inf, out var error);
                if (tx == null)
                    return Reply(400, error, null, 400);
                return Reply(200, "Tiket berhasil diterbitkan", new JsonObject
                {
                    ["transaction"] = new JsonObject
                    {
                        ["id"] = tx.Id.ToString(), ["user_id"] = tx.UserId, ["trip_type_id"] = tx.TripTypeId, ["sip_service_id"] = 0,
                        ["adt"] = tx.Adt, ["chd"] = tx.Chd, ["inf"] = tx.Inf, ["total_fare"] = tx.TotalFare, ["device"] = "android",
                        ["buyer_id"] = tx.UserId, ["updated_at"] = Time(tx.CreatedAt), ["created_at"] = Time(tx.CreatedAt),
                    },
                    ["booking"] = new JsonObject
                    {
                        ["departure"] = Leg(store, tx, tx.Legs[0]),
                        ["return"] = tx.Legs.Count > 1 ? Leg(store, tx, tx.Legs[1]) : null,
                    },
                });
            });

            // Without both dates: every ticket of the user; with them, those issued from day_from to day_to.
            rest.MapSignedIn("/trains/reports", store, (s, b, req) =>
            {
                var ranged = Day(b, "day_from", out var from) & Day(b, "day_to", out var to);
                var legs = store.TrainTransactions.Where(t => t.UserId == s.User.Id && (!ranged || (t.CreatedAt.Date >= from && t.CreatedAt.Date <= to)))
                    .SelectMany(t => t.Legs.Select(l => (JsonNode)Leg(store, t, l)));
                return Reply(200, "OK", new JsonArray(legs.ToArray()));
            });

            rest.MapSignedIn("/trains/reports/detail", store, (s, b, req) =>
            {
                var tx = store.TrainTransactions.FirstOrDefault(t => t.UserId == s.User.Id && t.Id.ToString() == Str(b, "transaction_id"));
                if (tx == null)
                    return Reply(404, "Transaksi tidak ditemukan");
                return Reply(200, "OK", new JsonObject
                {
                    ["transactions"] = new JsonObject
                    {
                        ["id"] = tx.Id, ["created_at"] = Time(tx.CreatedAt), ["updated_at"] = Time(tx.CreatedAt), ["user_id"] = tx.UserId,
                        ["buyer_id"] = tx.UserId, ["trip_type_id"] = tx.TripTypeId, ["adt"] = tx.Adt, ["chd"] = tx.Chd, ["inf"] = tx.Inf,
                        ["total_fare"] = tx.TotalFare, ["device"] = "android", ["deleted_at"] = null,
                        ["bookings"] = new JsonArray(tx.Legs.Select(l => (JsonNode)Leg(store, tx, l)).ToArray()),
                        ["passengers"] = new JsonArray(tx.Passengers.Select(p => (JsonNode)new JsonObject
                        {
                            ["id"] = p.Id, ["train_transaction_id"] = tx.Id, ["name"] = p.Name, ["type"] = p.Type,
                            ["identity_number"] = p.IdentityNumber, ["phone"] = p.Phone,
                            ["seat"] = new JsonObject { ["departure"] = Seat(p.SeatDeparture), ["return"] = Seat(p.SeatReturn) },
                        }).ToArray()),
                        ["buyer"] = new JsonObject { ["name"] = tx.BuyerName, ["email"] = tx.BuyerEmail, ["phone"] = tx.BuyerPhone },
                    },
                });
            });

            root.MapGet("/trains/receipt/{id}", (string id) =>
            {
                lock (store.Sync)
                {
                    var tx = store.TrainTransactions.FirstOrDefault(t => t.Id.ToString() == id);
                    if (tx == null)
                        return Results.NotFound();
                    var lines = new List<string> { "TordaVia - E-Tiket Kereta Api", "No. Transaksi: " + tx.Id, "Pemesan: " + tx.BuyerName + " (" + tx.BuyerPhone + ")", "" };
                    foreach (var l in tx.Legs)
                    {
                        lines.Add((l.DepartReturnId == "d" ? "Pergi" : "Pulang") + " - Kode Booking " + l.Pnr);
                        lines.Add($"{l.Trip.Train.TrainName} ({l.Trip.Train.TrainNo}) {l.Trip.Fare.Class} {l.Trip.Fare.SubClass}");
                        lines.Add($"{store.Station(l.Trip.Train.Org).StationName} {l.Trip.Etd:dd-MM-yyyy HH:mm} - {store.Station(l.Trip.Train.Des).StationName} {l.Trip.Eta:dd-MM-yyyy HH:mm}");
                        lines.AddRange(tx.Passengers.Select(p => $"  {p.Name} ({p.Type}) {(l.DepartReturnId == "d" ? p.SeatDeparture : p.SeatReturn) ?? "-"}"));
                        lines.Add("");
                    }
                    lines.Add("Total: " + Rupiah(tx.TotalFare));
                    return Results.File(Pdf(lines), "application/pdf", "tiket-kereta-" + tx.Id + ".pdf");
                }
            });
        }

        static bool Day(JsonObject b, string key, out DateTime day)
        {
            return TryDate(Str(b, key), out day) && day.Year > 1;
        }

        /// <summary>
        /// One to four adults; no more children, and no more infants, than adults.
        /// </summary>
        static bool Counts(JsonObject b, out int adt, out int chd, out int inf)
        {
            chd = inf = 0;
            return int.TryParse(Str(b, "adt"), out adt) && int.TryParse(Str(b, "chd") ?? "0", out chd) && int.TryParse(Str(b, "inf") ?? "0", out inf)
                && adt >= 1 && adt <= 4 && chd >= 0 && chd <= adt && inf >= 0 && inf <= adt;
        }

        static string TrainTime(DateTime t) => t.ToString("yyyy-MM-dd HH:mm:ss");

        static JsonArray Schedules(Store store, string org, string des, DateTime day, int adt, int chd, int inf)
        {
            return new JsonArray(store.TrainsOn(org, des, day).Select(t => (JsonNode)new JsonObject
            {
                ["TrainNo"] = t.TrainNo,
                ["TrainName"] = t.TrainName,
                ["STD"] = t.Org,
                ["STA"] = t.Des,
                ["ETD"] = TrainTime(new TrainTrip { Train = t, Fare = t.Fares[0], Date = day }.Etd),
                ["ETA"] = TrainTime(new TrainTrip { Train = t, Fare = t.Fares[0], Date = day }.Eta),
                ["Fares"] = new JsonArray(t.Fares.Select(f =>
                {
                    var trip = new TrainTrip { Train = t, Fare = f, Date = day };
                    return (JsonNode)new JsonObject
                    {
                        ["SubClass"] = f.SubClass, ["Class"] = f.Class, ["SeatAvb"] = store.SeatsLeft(trip),
                        ["TotalFare"] = Store.TrainPrice(f, adt, chd, inf), ["priceAdt"] = f.PriceAdt, ["priceChd"] = f.PriceChd,
                        ["priceInf"] = f.PriceInf, ["admin"] = Store.TrainAdmin, ["commission"] = 0, ["fare_id"] = trip.FareId,
                    };
                }).ToArray()),
            }).ToArray());
        }

        /// <summary>
        /// The fare's wagons; avl lists each wagon's free seats as [row, column].
        /// </summary>
        static JsonObject SeatMap(Store store, TrainTrip trip)
        {
            var seats = store.Seats(trip);
            return new JsonObject
            {
                ["TrainNo"] = trip.Train.TrainNo,
                ["SubClass"] = trip.Fare.SubClass,
                ["seat_map"] = new JsonArray(trip.Fare.Wagons.Select((w, i) => (JsonNode)new JsonObject
                {
                    ["kode_wagon"] = trip.Fare.WagonCode,
                    ["no_wagon"] = (i + 1).ToString(),
                    ["jml_row"] = w.Rows,
                    ["jml_col"] = w.Cols,
                    ["avl"] = new JsonArray(seats.Where(x => x.Free && x.Seat.StartsWith($"{trip.Fare.WagonCode}-{i + 1}-"))
                        .Select(x => x.Seat.Split('-')[2]).Select(x => (JsonNode)new JsonArray(x.Substring(0, x.Length - 1), x.Substring(x.Length - 1))).ToArray()),
                }).ToArray()),
            };
        }

        static JsonObject Seat(string seat)
        {
            var p = seat?.Split('-');
            return p == null ? null : new JsonObject { ["wagon_code"] = p[0], ["wagon_number"] = p[1], ["seat"] = p[2] };
        }

        static JsonObject StationJson(StationRecord s) => new JsonObject { ["code"] = s.StationCode, ["name"] = s.StationName, ["city"] = s.CityName };

        /// <summary>
        /// A leg as the issue reply, the report list and the report detail give it.
        /// </summary>
        static JsonObject Leg(Store store, TrainTransactionRecord tx, TrainLegRecord l)
        {
            var t = l.Trip;
            return new JsonObject
            {
                ["id"] = tx.Id * 10 + (l.DepartReturnId == "d" ? 1 : 2),
                ["created_at"] = Time(tx.CreatedAt), ["updated_at"] = Time(tx.CreatedAt), ["train_transaction_id"] = tx.Id,
                ["depart_return_id"] = l.DepartReturnId, ["origin"] = t.Train.Org, ["destination"] = t.Train.Des,
                ["train_name"] = t.Train.TrainName, ["train_number"] = t.Train.TrainNo, ["class"] = t.Fare.Class, ["subclass"] = t.Fare.SubClass,
                ["etd"] = TrainTime(t.Etd), ["eta"] = TrainTime(t.Eta), ["paxpaid"] = l.Paxpaid, ["nta"] = 0, ["nra"] = 0, ["pr"] = 0,
                ["admin"] = l.Admin, ["status"] = l.Status, ["pnr"] = l.Pnr,
                ["origin_detail"] = StationJson(store.Station(t.Train.Org)), ["destination_detail"] = StationJson(store.Station(t.Train.Des)),
                ["adult"] = tx.Adt, ["child"] = tx.Chd, ["infant"] = tx.Inf,
            };
        }
    }
}
