// Part of the stand-in for the app's REST backend: flight after-sales. The refund and rebook reports of the user's
// requests (Store.FlightRefunds, Store.FlightRebooks) by their date, a request's detail made from it and its
// transaction, the rebook receipt (a PDF made from the request), and storing and deleting saved passengers.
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
    internal static class FlightAfterSalesRoutes
    {
        public static void Map(RouteGroupBuilder rest, Store store, IEndpointRouteBuilder root)
        {
            foreach (var refund in new[] { true, false })
            {
                var kind = refund ? "refund" : "rebook";
                var list = refund ? store.FlightRefunds : store.FlightRebooks;
                rest.MapSignedIn("/airlines/" + kind + "/report", store, (s, b, req) =>
                {
                    var from = Str(b, "start_date");
                    var to = Str(b, "end_date");
                    DateTime start = DateTime.MinValue, end = DateTime.MaxValue;
                    if ((!string.IsNullOrEmpty(from) && !TryDate(from, out start)) || (!string.IsNullOrEmpty(to) && !TryDate(to, out end)))
                        return Reply(400, "Tanggal tidak valid");
                    var rows = Mine(store, list, s.User).Where(r => r.Created.Date >= start && r.Created.Date <= end).Select(r => (JsonNode)new JsonObject
                    {
                        ["id"] = r.Id.ToString(),
                        [kind + "_id"] = Code(r, refund),
                        ["total_refund"] = 0,
                        ["total_rebook"] = 0,
                        ["status"] = r.Status,
                        ["created_at"] = r.Created.ToString("yyyy-MM-dd HH:mm:ss"),
                    });
                    return Reply(200, "Berhasil mendapatkan report", new JsonArray(rows.ToArray()));
                });

                rest.MapSignedIn("/airlines/" + kind + "/report/detail", store, (s, b, req) =>
                {
                    var r = Mine(store, list, s.User).FirstOrDefault(x => x.Id.ToString() == Str(b, "id"));
                    return r == null ? Reply(404, "Data " + kind + " tidak ditemukan") : Reply(200, "Berhasil mendapatkan detail", Detail(store, r, refund));
                });
            }

            root.MapGet("/airlines/receipt/rebook/{id}", (string id, string f) =>
            {
                lock (store.Sync)
                {
                    var r = store.FlightRebooks.FirstOrDefault(x => x.Id.ToString() == id);
                    var tx = r == null ? null : store.FlightTransactions.FirstOrDefault(x => x.Id == r.TransactionId);
                    if (tx == null)
                        return Results.NotFound();
                    var lines = new List<string> { "TordaVia - Rebook", "No. rebook: " + Code(r, false), "No. transaksi: " + tx.Id, "Kode booking (PNR): " + tx.Pnr, "Status: " + r.Status, "Penerbangan baru: " + r.Reason, "" };
                    foreach (var (seg, dir) in Legs(tx, r))
                        lines.Add($"{(dir == "d" ? "Pergi" : "Pulang")}: {seg.Leg.No} {seg.Leg.Org} {seg.Etd:dd MMM yyyy HH:mm} - {seg.Leg.Des}");
                    foreach (var (p, _) in Passengers(tx, r))
                        lines.Add($"{(string)p["title"]} {(string)p["first_name"]} {(string)p["last_name"]}");
                    if (f != "0")
                        lines.Add("Total transaksi: " + Rupiah(tx.TotalFare));
                    return Results.File(Pdf(lines), "application/pdf", "rebook-" + r.Id + ".pdf");
                }
            });

            rest.MapSignedIn("/passengers/store", store, (s, b, req) =>
            {
                var name = Str(b, "name")?.Trim();
                if (string.IsNullOrEmpty(name) || string.IsNullOrWhiteSpace(Str(b, "phone_number")))
                    return Reply(400, "Nama dan nomor telepon penumpang harus diisi");
                var passengers = store.Flight.Passengers;
                JsonObject p;
                if (!string.IsNullOrEmpty(Str(b, "id")))
                {
                    p = passengers.FirstOrDefault(x => (long)x["user_id"] == s.User.Id && Str(x, "id") == Str(b, "id"));
                    if (p == null)
                        return Reply(404, "Data penumpang tidak ditemukan");
                }
                else
                {
                    p = new JsonObject { ["user_id"] = s.User.Id, ["id"] = passengers.Select(x => (long)x["id"]).DefaultIfEmpty().Max() + 1 };
                    passengers.Add(p);
                }
                foreach (var key in new[] { "title", "birth_date", "nationality_id", "phone_number", "email" })
                    p[key] = Str(b, key);
                p["name"] = name;
                var nextId = passengers.SelectMany(x => x["details"] as JsonArray ?? new JsonArray()).Select(d => (long?)d["id"] ?? 0).DefaultIfEmpty().Max();
                p["details"] = new JsonArray((b["details"] as JsonArray ?? new JsonArray()).OfType<JsonObject>().Select(d => (JsonNode)new JsonObject
                {
                    ["id"] = Str(d, "id") is string id ? long.Parse(id) : ++nextId,
                    ["type"] = Str(d, "type"),
                    ["number"] = Str(d, "number"),
                    ["country_issued"] = Str(d, "country_issued"),
                    ["date_expired"] = Str(d, "date_expired"),
                }).ToArray());
                return Reply(200, "Data penumpang disimpan", new JsonObject { ["passenger"] = p.DeepClone() });
            });

            rest.MapSignedIn("/passengers/destroy", store, (s, b, req) =>
            {
                var removed = store.Flight.Passengers.RemoveAll(x => (long)x["user_id"] == s.User.Id && Str(x, "id") == Str(b, "id"));
                return removed == 0 ? Reply(404, "Data penumpang tidak ditemukan") : Reply(200, "Data penumpang dihapus");
            });
        }

        static string Code(FlightRequestRecord r, bool refund) => (refund ? "RF" : "RB") + r.Id.ToString("D5");

        /// <summary>
        /// The requests on the user's transactions.
        /// </summary>
        static IEnumerable<FlightRequestRecord> Mine(Store store, List<FlightRequestRecord> list, UserRecord user)
        {
            return list.Where(r => store.FlightTransactions.Any(t => t.Id == r.TransactionId && t.User == user));
        }

        static IEnumerable<(FlightSegment, string)> Legs(FlightTransaction tx, FlightRequestRecord r)
        {
            return tx.Departure.Where(_ => r.Legs.Contains("d")).Select(x => (x, "d"))
                .Concat(tx.Return.Where(_ => r.Legs.Contains("r")).Select(x => (x, "r")));
        }

        /// <summary>
        /// The passengers asked for, with their id as the transaction's detail gives it.
        /// </summary>
        static IEnumerable<(JsonObject, long)> Passengers(FlightTransaction tx, FlightRequestRecord r)
        {
            return tx.Passengers.Select((p, i) => ((JsonObject)p, tx.Id * 10 + i + 1)).Where(x => r.Passengers.Contains(x.Item2));
        }

        static JsonObject Detail(Store store, FlightRequestRecord r, bool refund)
        {
            var tx = store.FlightTransactions.First(t => t.Id == r.TransactionId);
            var created = r.Created.ToString("yyyy-MM-dd HH:mm:ss");
            var n = 0;
            return new JsonObject
            {
                ["id"] = r.Id,
                ["server_time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                ["airlines_transaction_id"] = tx.Id,
                [(refund ? "refund" : "rebook") + "_id"] = Code(r, refund),
                ["total_amount"] = decimal.Round(tx.TotalFare),
                ["admin"] = 0,
                ["total_refund"] = 0,
                ["total_rebook"] = 0,
                ["status"] = r.Status,
                ["term"] = (refund ? "Refund" : "Rebook") + " diproses sesuai ketentuan maskapai. " + r.Reason,
                ["note"] = r.Reason,
                ["created_at"] = created,
                ["updated_at"] = created,
                ["statuses"] = new JsonArray(new JsonObject { ["status"] = r.Status, ["created_at"] = created }),
                ["itineraries"] = new JsonArray(Legs(tx, r).Select(x => (JsonNode)new JsonObject
                {
                    ["id"] = ++n,
                    ["pnr"] = tx.Pnr,
                    ["depart_return_id"] = x.Item2,
                    ["flight_number"] = x.Item1.Leg.No,
                    ["class"] = x.Item1.Fare.Sub,
                    ["std"] = x.Item1.Leg.Org,
                    ["sta"] = x.Item1.Leg.Des,
                    ["etd"] = x.Item1.Etd.ToString("yyyy-MM-dd HH:mm:ss"),
                    ["eta"] = x.Item1.Eta.ToString("yyyy-MM-dd HH:mm:ss"),
                    ["stop"] = 0,
                    ["pivot"] = new JsonObject { ["airlines_refund_id"] = r.Id, ["airlines_itinerary_id"] = n },
                }).ToArray()),
                ["passengers"] = new JsonArray(Passengers(tx, r).Select(x => (JsonNode)new JsonObject
                {
                    ["id"] = x.Item2,
                    ["type"] = Str(x.Item1, "type"),
                    ["title"] = Str(x.Item1, "title"),
                    ["first_name"] = Str(x.Item1, "first_name"),
                    ["last_name"] = Str(x.Item1, "last_name") ?? "",
                    ["birth_date"] = Str(x.Item1, "birth_date"),
                    ["national"] = Str(x.Item1, "national") ?? "ID",
                    ["pivot"] = new JsonObject
                    {
                        ["airlines_refund_id"] = r.Id,
                        ["passenger_id"] = x.Item2,
                        ["is_departure"] = r.Legs.Contains("d") ? 1 : 0,
                        ["is_return"] = r.Legs.Contains("r") ? 1 : 0,
                    },
                }).ToArray()),
            };
        }
    }
}
