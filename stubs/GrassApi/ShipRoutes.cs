// Part of the stand-in for the app's REST backend: Pelni ships (harbours, the sailings of a route and day with their
// classes, fares and seats left, booking and issue in one step paid from the deposit, reports and details of this
// run's bookings, and the e-receipt: a small PDF made from the record, served from the base address as the app asks).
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
    internal static class ShipRoutes
    {
        public static void Map(RouteGroupBuilder rest, Store store, IEndpointRouteBuilder root)
        {
            rest.MapGet("/harbours", () =>
            {
                lock (store.Sync)
                    return Results.Json(store.Harbours.Select(h => new { code = h.Code, name = h.Name }));
            });

            // Body: client_id, trip, org, des, tgl_dep (yyyy-MM-dd), adt_m, adt_f, inf.
            rest.MapSignedIn("/pelni/get_schedule", store, (s, b, req) =>
            {
                string org = Str(b, "org"), des = Str(b, "des");
                if (store.Harbour(org) == null || store.Harbour(des) == null)
                    return Reply(404, "Pelabuhan tidak ditemukan");
                if (org == des)
                    return Reply(400, "Pelabuhan asal dan tujuan tidak boleh sama");
                if (!TryDate(Str(b, "tgl_dep"), out var day))
                    return Reply(400, "Tanggal keberangkatan tidak valid");
                if (!Counts(b, out var adtM, out var adtF, out var inf))
                    return Reply(400, "Jumlah penumpang tidak valid");
                var sailings = store.ShipTrips(org, des, day).Where(t => t.Etd > DateTime.Now).GroupBy(t => t.Sailing);
                return Reply(200, "Berhasil mendapatkan jadwal", new JsonObject
                {
                    ["queries"] = new JsonObject
                    {
                        ["trip"] = "O", ["org"] = org, ["des"] = des, ["tgl_dep"] = day.ToString("yyyy-MM-dd"),
                        ["adt_m"] = adtM, ["adt_f"] = adtF, ["inf"] = inf,
                    },
                    ["schedules"] = new JsonObject
                    {
                        ["departure"] = new JsonArray(sailings.Select(g => (JsonNode)new JsonObject
                        {
                            ["ShipNo"] = g.Key.ShipNo, ["ShipName"] = g.Key.ShipName, ["STD"] = org, ["STA"] = des,
                            ["ETD"] = ShipTime(g.First().Etd), ["ETA"] = ShipTime(g.First().Eta),
                            ["Fares"] = new JsonArray(g.Select(t => (JsonNode)FareJson(store, t, adtM + adtF, inf)).ToArray()),
                        }).ToArray()),
                    },
                });
            });

            // Body (all strings): client_id, fare_id, adt_m, adt_f, inf; per passenger i (the men, the women, then the
            // infants) title_i, name_i, identity_number_i, birth_date_i (infants). The buyer is the user.
            rest.MapSignedIn("/pelni/booking_issued", store, (s, b, req) =>
            {
                var trip = store.ShipTrip(Str(b, "fare_id"));
                if (trip == null)
                    return Reply(404, "Jadwal kapal tidak ditemukan");
                if (trip.Etd <= DateTime.Now)
                    return Reply(400, "Kapal sudah berangkat");
                if (!Counts(b, out var adtM, out var adtF, out var inf))
                    return Reply(400, "Jumlah penumpang tidak valid");
                var pax = new List<ShipPaxRecord>();
                for (int i = 0; i < adtM + adtF + inf; i++)
                {
                    var p = new ShipPaxRecord
                    {
                        Title = Str(b, "title_" + i),
                        Name = Str(b, "name_" + i)?.Trim(),
                        Type = i < adtM + adtF ? "adt" : "inf",
                        IdentityNumber = Str(b, "identity_number_" + i)?.Trim(),
                        BirthDate = Str(b, "birth_date_" + i),
                    };
                    if (string.IsNullOrEmpty(p.Name))
                        return Reply(400, $"Nama penumpang {i + 1} belum diisi");
                    if (string.IsNullOrEmpty(p.IdentityNumber))
                        return Reply(400, $"Nomor identitas penumpang {i + 1} belum diisi");
                    pax.Add(p);
                }
                var tx = store.IssueShip(s.User, trip, adtM, adtF, inf, pax, out var error);
                if (tx == null)
                    return Reply(400, error);
                return Reply(200, "Tiket berhasil diterbitkan", new JsonObject
                {
                    ["transaction"] = new JsonObject
                    {
                        ["id"] = tx.Id.ToString(), ["user_id"] = tx.UserId, ["trip_type_id"] = "O", ["adt"] = (adtM + adtF).ToString(),
                        ["chd"] = 0, ["inf"] = inf.ToString(), ["total_fare"] = tx.TotalFare, ["device"] = "android", ["buyer_id"] = tx.UserId,
                        ["updated_at"] = Time(tx.CreatedAt), ["created_at"] = Time(tx.CreatedAt),
                    },
                    ["booking"] = new JsonObject { ["departure"] = BookingJson(store, tx) },
                });
            });

            // Without both dates: every booking of the user; with them, those made from day_from to day_to.
            rest.MapSignedIn("/pelni/reports", store, (s, b, req) =>
            {
                var ranged = TryDate(Str(b, "day_from"), out var from) & TryDate(Str(b, "day_to"), out var to);
                var rows = store.ShipTransactions.Where(t => t.UserId == s.User.Id && (!ranged || (t.CreatedAt.Date >= from && t.CreatedAt.Date <= to)));
                return Reply(200, "Berhasil mendapatkan report", new JsonArray(rows.Select(t => (JsonNode)BookingJson(store, t)).ToArray()));
            });

            // Body: client_id, transaction_id.
            rest.MapSignedIn("/pelni/reports/detail", store, (s, b, req) =>
            {
                var tx = store.ShipTransactions.FirstOrDefault(t => t.UserId == s.User.Id && t.Id.ToString() == Str(b, "transaction_id"));
                if (tx == null)
                    return Reply(404, "Transaksi tidak ditemukan");
                return Reply(200, "Berhasil mendapatkan detail report", new JsonObject
                {
                    ["transactions"] = new JsonObject
                    {
                        ["id"] = tx.Id, ["created_at"] = Time(tx.CreatedAt), ["updated_at"] = Time(tx.CreatedAt), ["user_id"] = tx.UserId,
                        ["buyer_id"] = tx.UserId, ["trip_type_id"] = "O", ["adt"] = tx.AdtM + tx.AdtF, ["chd"] = 0, ["inf"] = tx.Inf,
                        ["total_fare"] = tx.TotalFare, ["device"] = "android",
                        ["bookings"] = new JsonArray(BookingJson(store, tx)),
                        ["passengers"] = new JsonArray(tx.Passengers.Select(p => (JsonNode)new JsonObject
                        {
                            ["id"] = p.Id, ["created_at"] = Time(tx.CreatedAt), ["updated_at"] = Time(tx.CreatedAt), ["pelni_transaction_id"] = tx.Id,
                            ["title"] = p.Title, ["name"] = p.Name, ["type"] = p.Type, ["identity_number"] = p.IdentityNumber,
                            ["phone"] = null, ["birth_date"] = p.BirthDate,
                        }).ToArray()),
                        ["buyer"] = new JsonObject { ["name"] = tx.BuyerName, ["email"] = tx.BuyerEmail, ["phone"] = tx.BuyerPhone },
                    },
                });
            });

            root.MapGet("/pelni/receipt/{id}", (string id) =>
            {
                lock (store.Sync)
                {
                    var tx = store.ShipTransactions.FirstOrDefault(t => t.Id.ToString() == id && t.Status == "issued");
                    if (tx == null)
                        return Results.NotFound();
                    var trip = tx.Trip;
                    var lines = new List<string>
                    {
                        "TordaVia - e-Receipt Pelni",
                        "No. Transaksi: " + tx.Id + "   Kode Booking: " + tx.Pnr,
                        "Kapal: " + trip.Sailing.ShipName + " (" + trip.Sailing.ShipNo + "), kelas " + trip.Class.Class + " - " + trip.Class.Subclass,
                        "Rute: " + store.Harbour(trip.Sailing.Org)?.Name + " - " + store.Harbour(trip.Sailing.Des)?.Name,
                        "Berangkat: " + trip.Etd.ToString("dd-MM-yyyy HH:mm", CultureInfo.InvariantCulture)
                            + "   Tiba: " + trip.Eta.ToString("dd-MM-yyyy HH:mm", CultureInfo.InvariantCulture),
                    };
                    lines.AddRange(tx.Passengers.Select((p, i) => $"Penumpang {i + 1}: {p.Title} {p.Name} ({(p.Type == "inf" ? "Bayi" : "Dewasa")}) {p.IdentityNumber}"));
                    lines.Add("Pemesan: " + tx.BuyerName + " - " + tx.BuyerPhone);
                    lines.Add("Total + Admin: " + Rupiah(tx.Paxpaid));
                    lines.Add("Status: " + tx.Status);
                    return Results.File(Pdf(lines), "application/pdf", "e-receipt-pelni-" + tx.Id + ".pdf");
                }
            });
        }

        static bool Counts(JsonObject b, out int adtM, out int adtF, out int inf)
        {
            adtF = inf = 0;
            return int.TryParse(Str(b, "adt_m"), out adtM) & int.TryParse(Str(b, "adt_f"), out adtF) & int.TryParse(Str(b, "inf"), out inf)
                && adtM >= 0 && adtF >= 0 && inf >= 0 && adtM + adtF > 0;
        }

        static string ShipTime(DateTime t) => t.ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);

        static JsonObject FareJson(Store store, ShipTrip t, int adults, int infants)
        {
            var left = store.SeatsLeft(t);
            var c = t.Class;
            return new JsonObject
            {
                ["Class"] = c.Class, ["SubClass"] = c.Subclass, ["SeatAvb_m"] = left.M, ["SeatAvb_f"] = left.F,
                ["TotalFare"] = store.ShipFare(t, adults, infants), ["priceAdt"] = c.PriceAdt.ToString(), ["priceChd"] = c.PriceAdt.ToString(),
                ["priceInf"] = c.PriceInf.ToString(), ["admin"] = store.ShipAdmin, ["commission"] = store.ShipCommission, ["fare_id"] = t.FareId,
            };
        }

        /// <summary>
        /// The booking of a transaction as the reports, the detail and the issue reply give it.
        /// </summary>
        static JsonObject BookingJson(Store store, ShipTransaction tx)
        {
            var s = tx.Trip.Sailing;
            JsonObject Harbour(string code) => new JsonObject { ["code"] = long.Parse(code), ["name"] = store.Harbour(code)?.Name };
            return new JsonObject
            {
                ["created_at"] = Time(tx.CreatedAt), ["updated_at"] = Time(tx.CreatedAt), ["pelni_transaction_id"] = tx.Id,
                ["depart_return_id"] = "d", ["origin"] = long.Parse(s.Org), ["destination"] = long.Parse(s.Des),
                ["ship_name"] = s.ShipName, ["ship_number"] = s.ShipNo, ["class"] = tx.Trip.Class.Class, ["subclass"] = tx.Trip.Class.Subclass,
                ["etd"] = ShipTime(tx.Trip.Etd), ["eta"] = ShipTime(tx.Trip.Eta), ["paxpaid"] = tx.Paxpaid, ["nta"] = tx.Nta,
                ["nra"] = tx.Admin, ["pr"] = 0, ["admin"] = tx.Admin, ["status"] = tx.Status, ["pnr"] = tx.Pnr, ["family"] = "N",
                ["origin_detail"] = Harbour(s.Org), ["destination_detail"] = Harbour(s.Des),
                ["commission"] = new JsonObject
                {
                    ["pelni_booking_id"] = tx.Id, ["nra"] = tx.Admin, ["np"] = "0", ["pusat"] = tx.Admin - tx.Commission, ["nrc"] = 0,
                    ["fsb"] = tx.Commission, ["member"] = tx.Commission, ["share"] = 0, ["upline"] = 0,
                },
                ["adult"] = tx.AdtM + tx.AdtF, ["child"] = 0, ["infant"] = tx.Inf,
            };
        }
    }
}
