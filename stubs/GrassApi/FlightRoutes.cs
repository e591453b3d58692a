// Part of the stand-in for the app's REST backend: flights. The airport lists, the schedule search (domestic and
// international shapes) with the fares of each class for the passengers asked, the fare check, the saved passengers,
// booking (held until its time limit, or issued at once from the deposit), this run's reports and their detail,
// issue, cancel, the payment methods, payment (the gateway's page, or the deposit) and its cancel, refund and rebook
// requests, and the e-ticket (a PDF made from the booking).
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
    internal static class FlightRoutes
    {
        public static void Map(RouteGroupBuilder rest, Store store, IEndpointRouteBuilder root)
        {
            rest.MapGet("/airports/domestic", () => Airports(store, true));
            rest.MapGet("/airports/international", () => Airports(store, false));

            rest.MapSignedIn("/airlines/get_schedule", store, (s, b, req) =>
            {
                var org = Str(b, "org");
                var des = Str(b, "des");
                if (string.IsNullOrEmpty(org) || string.IsNullOrEmpty(des) || !TryDate(Str(b, "tgl_dep"), out var dep))
                    return Reply(400, "Permintaan jadwal tidak lengkap");
                if (org == des)
                    return Reply(400, "Bandara asal dan tujuan tidak boleh sama");
                if (dep < DateTime.Now.Date)
                    return Reply(400, "Tanggal keberangkatan sudah lewat");
                var roundTrip = Str(b, "flight") != "OneWay";
                DateTime ret = default;
                if (roundTrip && (!TryDate(Str(b, "tgl_ret"), out ret) || ret < dep))
                    return Reply(400, "Tanggal pulang harus setelah tanggal pergi");
                var (adt, chd, inf) = Pax(b);
                if (adt < 1 || adt + chd > 7 || inf > adt)
                    return Reply(400, "Jumlah penumpang tidak valid");
                var domestic = store.IsDomesticAirport(org) && store.IsDomesticAirport(des);
                JsonArray Options(string from, string to, DateTime date, string idKey) => new JsonArray(store.FindSchedules(from, to, date)
                    .Select(legs => domestic ? DomesticOption(store, legs, adt, chd, inf, idKey) : IntlOption(store, legs, adt, chd, inf))
                    .Where(o => o != null).ToArray());
                var details = new JsonObject
                {
                    ["ac"] = Str(b, "ac") ?? "",
                    ["org"] = org,
                    ["des"] = des,
                    ["flight"] = Str(b, "flight"),
                    ["tgl_dep"] = dep.ToString("yyyy-MM-dd"),
                    ["tgl_ret"] = roundTrip ? ret.ToString("yyyy-MM-dd") : "",
                    ["adt"] = adt.ToString(),
                    ["chd"] = chd.ToString(),
                    ["inf"] = inf.ToString(),
                    ["schedule"] = new JsonObject
                    {
                        ["departure"] = Options(org, des, dep, "selectedIDdep"),
                        ["return"] = roundTrip ? Options(des, org, ret, "selectedIDret") : new JsonArray(),
                    },
                };
                return Reply(200, "OK", details);
            });

            rest.MapSignedIn("/airlines/get_fare", store, (s, b, req) =>
            {
                var (adt, chd, inf) = Pax(b);
                var error = Segments(store, b, adt, chd, inf, out var dep, out var ret);
                if (error != null)
                    return Reply(400, error);
                var total = dep.Concat(ret).Sum(x => Store.FarePrice(x.Fare, adt, chd, inf));
                JsonObject Leg(List<FlightSegment> legs, string idKey) => new JsonObject
                {
                    ["ac"] = legs[0].Leg.Ac,
                    ["food"] = legs[0].Leg.Bagfree > 0,
                    ["tax"] = true,
                    ["baggage"] = legs[0].Leg.Bagfree + "kg",
                    ["durasi"] = legs.Sum(x => x.Leg.Durasi),
                    ["bagfree"] = legs[0].Leg.Bagfree,
                    ["Flights"] = new JsonArray(legs.Select(x => (JsonNode)new JsonObject
                    {
                        ["FlightNo"] = x.Leg.No,
                        ["STD"] = x.Leg.Org,
                        ["STA"] = x.Leg.Des,
                        ["ETD"] = x.Etd.ToString("yyyy-MM-dd HH:mm"),
                        ["ETA"] = x.Eta.ToString("yyyy-MM-dd HH:mm"),
                    }).ToArray()),
                    ["Fares"] = new JsonArray(legs.Select(x => (JsonNode)new JsonObject
                    {
                        ["SubClass"] = x.Fare.Sub,
                        ["SeatAvb"] = store.SeatsLeft(x.Leg, x.Fare, x.Etd),
                        [idKey] = x.Id,
                        ["NTA"] = Store.FareNta(Store.FarePrice(x.Fare, adt, chd, inf)),
                    }).ToArray()),
                    ["Additions"] = new JsonObject { ["baggage"] = new JsonArray(), ["medical"] = new JsonArray() },
                };
                return Reply(200, "OK", new JsonObject
                {
                    ["acDep"] = dep[0].Leg.Ac,
                    ["acRet"] = ret.Count > 0 ? ret[0].Leg.Ac : null,
                    ["org"] = dep[0].Leg.Org,
                    ["des"] = dep[dep.Count - 1].Leg.Des,
                    ["flight"] = ret.Count > 0 ? "RoundTrip" : "OneWay",
                    ["tgl_dep"] = dep[0].Etd.ToString("yyyy-MM-dd"),
                    ["tgl_ret"] = ret.Count > 0 ? ret[0].Etd.ToString("yyyy-MM-dd") : "",
                    ["adt"] = adt,
                    ["chd"] = chd,
                    ["inf"] = inf,
                    // QZ sells no held bookings: its tickets are issued when booked.
                    ["bookStat"] = dep.Concat(ret).Any(x => x.Leg.Ac == "QZ") ? "issued" : "booking",
                    ["fare_id"] = string.Join(",", dep.Concat(ret).Select(x => x.Id)),
                    ["TotalAmount"] = total,
                    ["NTA"] = Store.FareNta(total),
                    ["EstimationPrice"] = 0,
                    ["bagFreeDep"] = dep[0].Leg.Bagfree.ToString(),
                    ["bagFreeRet"] = ret.Count > 0 ? ret[0].Leg.Bagfree.ToString() : "",
                    ["nik_form"] = "0",
                    ["gff_form"] = "0",
                    ["schedule"] = new JsonObject
                    {
                        ["departure"] = new JsonArray(Leg(dep, "selectedIDdep")),
                        ["return"] = ret.Count > 0 ? new JsonArray(Leg(ret, "selectedIDret")) : new JsonArray(),
                    },
                });
            });

            rest.MapSignedIn("/passengers", store, (s, b, req) => Reply(200, "OK", new JsonObject
            {
                ["passengers"] = new JsonArray(store.Flight.Passengers.Where(p => (long)p["user_id"] == s.User.Id).Select(p => p.DeepClone()).ToArray()),
            }));

            rest.MapSignedIn("/airlines/booking", store, (s, b, req) => Book(store, s.User, b, false));
            rest.MapSignedIn("/airlines/booking_issued", store, (s, b, req) => Book(store, s.User, b, true));

            rest.MapSignedIn("/airlines/reports", store, (s, b, req) =>
            {
                TryDate(Str(b, "start_date"), out var from);
                var to = TryDate(Str(b, "end_date"), out var t) ? t : DateTime.MaxValue.Date;
                var status = Str(b, "status");
                var list = store.FlightTransactions.Where(x => x.User == s.User && x.Created.Date >= from && x.Created.Date <= to)
                    .Where(x => string.IsNullOrEmpty(status) || x.Status == status)
                    .OrderByDescending(x => x.Created).Select(x => (JsonNode)Transaction(store, x)).ToArray();
                return Results.Text(new JsonObject { ["status"] = Status(200, "OK"), ["details"] = new JsonArray(list) }.ToJsonString(), "application/json");
            });

            rest.MapSignedIn("/airlines/reports/detail", store, (s, b, req) =>
            {
                var tx = Find(store, s.User, b);
                if (tx == null)
                    return Reply(404, "Transaksi tidak ditemukan");
                return Reply(200, "OK", new JsonObject
                {
                    ["transactions"] = Transaction(store, tx),
                    ["time1"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                    ["time2"] = tx.Expired.ToString("yyyy-MM-dd HH:mm:ss"),
                });
            });

            rest.MapSignedIn("/airlines/cancel_booking", store, (s, b, req) =>
            {
                var tx = Find(store, s.User, b);
                if (tx == null)
                    return Reply(404, "Transaksi tidak ditemukan");
                if (tx.Status != "booking")
                    return Reply(400, "Booking dengan status " + tx.Status + " tidak dapat dibatalkan");
                tx.Status = "canceled";
                if ((string)tx.Payment?["payment_service_id"] == "grass")
                    store.Credit(s.User, (decimal)tx.Payment["total_payment"], "flight|Pembatalan tiket pesawat " + tx.Pnr + "|" + tx.Id);
                tx.Payment = null;
                store.CancelPayment(tx.Id.ToString());
                return Reply(200, "OK", Message("0", "Booking " + tx.Pnr + " berhasil dibatalkan"));
            });

            rest.MapSignedIn("/airlines/issued", store, (s, b, req) =>
            {
                var tx = Find(store, s.User, b);
                if (tx == null)
                    return Reply(404, "Transaksi tidak ditemukan");
                var error = Issue(store, tx);
                return error == null ? Reply(200, "OK", Message("0", "Tiket berhasil diterbitkan")) : Reply(400, error);
            });

            // The ways to pay a transaction: the deposit ("grass", group "00") and the user's virtual accounts. price[0]
            // is what the agent pays (NTA), price[1] what the passengers pay.
            rest.MapSignedIn("/airlines/payments", store, (s, b, req) =>
            {
                var tx = store.FlightTransactions.FirstOrDefault(x => x.User == s.User && x.Id.ToString() == Str(b, "trxid"));
                if (tx == null)
                    return Reply(404, "Transaksi tidak ditemukan");
                JsonArray Price(decimal admin) => new JsonArray(
                    new JsonObject { ["name"] = "NTA", ["price"] = tx.Nta, ["admin"] = admin, ["commission"] = tx.TotalFare - tx.Nta },
                    new JsonObject { ["name"] = "Paxpaid", ["price"] = tx.TotalFare, ["admin"] = admin, ["commission"] = 0 });
                var deposit = new JsonObject
                {
                    ["id"] = "grass", ["payment_method_id"] = "00", ["name"] = "Saldo Deposit", ["status"] = s.User.Balance >= tx.Nta ? 1 : 0,
                    ["admin"] = 0, ["price"] = Price(0), ["saldo"] = s.User.Balance,
                    ["message"] = s.User.Balance >= tx.Nta ? "" : "Saldo tidak mencukupi", ["images"] = new JsonArray("https://assets.example/bank/deposit.png"),
                };
                var vas = s.User.Banks.Where(x => x.Type == "VA").Select(x => (JsonNode)new JsonObject
                {
                    ["id"] = "va_" + x.BankName.ToLower(), ["payment_method_id"] = "01", ["name"] = x.BankName + " Virtual Account", ["status"] = 1,
                    ["admin"] = 4000, ["price"] = Price(4000), ["saldo"] = 0, ["message"] = "", ["images"] = new JsonArray("https://assets.example/bank/" + x.BankName.ToLower() + ".png"),
                }).ToArray();
                return Reply(200, "OK", new JsonObject
                {
                    ["service_id"] = 1,
                    ["payments"] = new JsonArray(
                        new JsonObject { ["id"] = "00", ["name"] = "Deposit", ["services"] = new JsonArray(deposit) },
                        new JsonObject { ["id"] = "01", ["name"] = "Virtual Account", ["services"] = new JsonArray(vas) }),
                });
            });

            rest.MapSignedIn("/payments/cancel", store, (s, b, req) =>
            {
                var tx = Find(store, s.User, b);
                if (tx == null)
                {
                    // A booking of another service (a hotel) pays through the gateway alone: its open payment ends there.
                    var open = store.Payment(Str(b, "transaction_id"));
                    if (open == null || open.Status != "unpaid")
                        return Reply(404, "Pembayaran tidak ditemukan");
                    store.CancelPayment(open.Reference);
                    return Reply(200, "Pembayaran dibatalkan");
                }
                if (tx.Payment == null)
                    return Reply(404, "Pembayaran tidak ditemukan");
                if ((string)tx.Payment["status"] == "payment-success")
                    return Reply(400, "Pembayaran sudah diterima dan tidak dapat dibatalkan");
                tx.Payment = null;
                store.CancelPayment(tx.Id.ToString());
                return Reply(200, "Pembayaran dibatalkan");
            });

            // The gateway's page for the transaction (the detail's "Lanjutkan Pembayaran"); a user without a PIN gets 404.
            rest.MapSignedIn("/airlines/payments/url", store, (s, b, req) =>
            {
                var tx = Find(store, s.User, b);
                if (tx == null)
                    return Reply(400, "Transaksi tidak ditemukan");
                if (string.IsNullOrEmpty(s.User.Pin))
                    return Reply(404, "PIN belum diatur");
                var error = Payable(tx);
                return error != null ? Reply(400, error) : Reply(200, "OK", new JsonObject { ["url"] = Pay(store, req, tx, "grasspay", "Grass Pay", tx.Nta, 0, null) });
            });

            // A payment of the method picked in PaymentMethodSelector: the deposit ("grass") pays at once, a virtual
            // account waits on the gateway's page. typeprice "paxpaid" pays the passengers' price, else the NTA.
            rest.MapSignedIn("/payments/create", store, (s, b, req) =>
            {
                var tx = store.FlightTransactions.FirstOrDefault(x => x.User == s.User && x.Id.ToString() == Str(b, "trxid"));
                if (tx == null)
                    return Reply(404, "Transaksi tidak ditemukan");
                var error = Payable(tx);
                if (error != null)
                    return Reply(400, error);
                var price = Str(b, "typeprice") == "paxpaid" ? tx.TotalFare : tx.Nta;
                var method = Str(b, "paymentid") ?? "";
                if (method == "grass")
                {
                    if (!store.Charge(s.User, price, "flight|Tiket pesawat " + tx.Pnr + "|" + tx.Id))
                        return Reply(400, "Saldo tidak mencukupi");
                    return Reply(200, "OK", new JsonObject { ["url"] = Pay(store, req, tx, method, "Saldo Deposit", price, 0, null, true) });
                }
                var bank = s.User.Banks.FirstOrDefault(x => x.Type == "VA" && "va_" + x.BankName.ToLower() == method);
                if (bank == null)
                    return Reply(400, "Metode pembayaran tidak tersedia");
                return Reply(200, "OK", new JsonObject { ["url"] = Pay(store, req, tx, method, bank.BankName + " Virtual Account", price, 4000, bank) });
            });

            rest.MapSignedIn("/airlines/refund", store, (s, b, req) => Request(store, s.User, b, true));
            rest.MapSignedIn("/airlines/rebook", store, (s, b, req) => Request(store, s.User, b, false));

            root.MapGet("/airlines/receipt/{id}", (string id, string f) =>
            {
                lock (store.Sync)
                {
                    var tx = store.FlightTransactions.FirstOrDefault(x => x.Id.ToString() == id);
                    if (tx == null || tx.Status != "issued")
                        return Results.NotFound();
                    var lines = new List<string> { "TordaVia - Flight e-Ticket", "Kode booking (PNR): " + tx.Pnr, "No. transaksi: " + tx.Id, "" };
                    foreach (var (seg, dir) in tx.Departure.Select(x => (x, "Pergi")).Concat(tx.Return.Select(x => (x, "Pulang"))))
                        lines.Add($"{dir}: {seg.Leg.No} kelas {seg.Fare.Sub} {seg.Leg.Org} {seg.Etd:dd MMM yyyy HH:mm} - {seg.Leg.Des} {seg.Eta:HH:mm}");
                    lines.Add("");
                    foreach (JsonObject p in tx.Passengers)
                        lines.Add($"{(string)p["title"]} {(string)p["first_name"]} {(string)p["last_name"]} ({(string)p["type"]}) tiket {(string)p["ticket"]}");
                    if (f != "0")
                        lines.Add("Total: " + Rupiah(tx.TotalFare));
                    return Results.File(Pdf(lines), "application/pdf", "e-ticket-" + tx.Pnr + ".pdf");
                }
            });
        }

        static IResult Airports(Store store, bool domestic)
        {
            lock (store.Sync)
            {
                var list = store.Flight.Airports.Where(a => !domestic || (string)a["country"] == "Indonesia").Select(a => a.DeepClone()).ToArray();
                return Results.Text(new JsonArray(list).ToJsonString(), "application/json");
            }
        }

        static (int, int, int) Pax(JsonObject b)
        {
            int N(string k) => int.TryParse(Str(b, k), out var n) ? n : 0;
            return (N("adt"), N("chd"), N("inf"));
        }

        /// <summary>
        /// A schedule in the domestic shape: its legs, and per leg every class with seats for the passengers, priced
        /// for them. Null when a leg has no such class.
        /// </summary>
        static JsonObject DomesticOption(Store store, List<(FlightLeg leg, DateTime etd)> legs, int adt, int chd, int inf, string idKey)
        {
            var fares = new JsonArray();
            foreach (var (leg, etd) in legs)
            {
                var classes = leg.Fares.Where(f => store.SeatsLeft(leg, f, etd) >= adt + chd).Select(f =>
                {
                    var price = Store.FarePrice(f, adt, chd, inf);
                    return (JsonNode)new JsonObject
                    {
                        ["SubClass"] = f.Sub,
                        ["SeatAvb"] = store.SeatsLeft(leg, f, etd),
                        ["TotalFare"] = price,
                        [idKey] = new FlightSegment { Leg = leg, Fare = f, Etd = etd }.Id,
                        ["NTA"] = Store.FareNta(price),
                        ["EstimationPrice"] = 0,
                    };
                }).ToArray();
                if (classes.Length == 0)
                    return null;
                fares.Add(new JsonArray(classes));
            }
            return new JsonObject
            {
                ["Flights"] = new JsonArray(legs.Select(x => (JsonNode)new JsonObject
                {
                    ["FlightNo"] = x.leg.No,
                    ["Transit"] = "0",
                    ["STD"] = x.leg.Org,
                    ["STA"] = x.leg.Des,
                    ["ETD"] = x.etd.ToString("yyyy-MM-dd HH:mm"),
                    ["ETA"] = x.etd.AddMinutes(x.leg.Durasi).ToString("yyyy-MM-dd HH:mm"),
                    ["Durasi"] = x.leg.Durasi.ToString(),
                    ["bagfree"] = x.leg.Bagfree,
                }).ToArray()),
                ["Fares"] = fares,
            };
        }

        /// <summary>
        /// A schedule in the international shape: one fare for the whole trip, in the cheapest class of each leg that
        /// has the seats.
        /// </summary>
        static JsonObject IntlOption(Store store, List<(FlightLeg leg, DateTime etd)> legs, int adt, int chd, int inf)
        {
            var picks = legs.Select(x => x.leg.Fares.Where(f => store.SeatsLeft(x.leg, f, x.etd) >= adt + chd).OrderBy(f => f.Fare).FirstOrDefault()).ToList();
            if (picks.Any(p => p == null))
                return null;
            var price = picks.Sum(p => Store.FarePrice(p, adt, chd, inf));
            return new JsonObject
            {
                ["ac"] = legs[0].leg.Ac,
                ["food"] = legs[0].leg.Bagfree > 0,
                ["tax"] = true,
                ["baggage"] = legs[0].leg.Bagfree > 0 ? legs[0].leg.Bagfree + "kg" : "",
                ["durasi"] = legs.Sum(x => x.leg.Durasi).ToString(),
                ["Flights"] = new JsonArray(legs.Select(x => (JsonNode)new JsonObject
                {
                    ["ac"] = x.leg.Ac,
                    ["FlightNo"] = x.leg.No,
                    ["STD"] = x.leg.Org,
                    ["STA"] = x.leg.Des,
                    ["ETD"] = x.etd.ToString("yyyy-MM-ddTHH:mm:ss"),
                    ["ETA"] = x.etd.AddMinutes(x.leg.Durasi).ToString("yyyy-MM-ddTHH:mm:ss"),
                    ["Durasi"] = x.leg.Durasi,
                }).ToArray()),
                ["Fares"] = new JsonArray(new JsonObject
                {
                    ["seatAvl"] = legs.Select((x, i) => store.SeatsLeft(x.leg, picks[i], x.etd)).Min().ToString(),
                    ["price"] = price,
                    ["fare_id"] = string.Join(",", legs.Select((x, i) => new FlightSegment { Leg = x.leg, Fare = picks[i], Etd = x.etd }.Id)),
                    ["TotalFare"] = price,
                    ["EstimationPrice"] = 0,
                    ["NTA"] = Store.FareNta(price).ToString(),
                    ["price_return"] = 0,
                }),
            };
        }

        /// <summary>
        /// The segments that selectedIDdep and selectedIDret name, each with seats left for the passengers; else the
        /// reason.
        /// </summary>
        static string Segments(Store store, JsonObject b, int adt, int chd, int inf, out List<FlightSegment> dep, out List<FlightSegment> ret)
        {
            List<FlightSegment> Parse(string ids) => (ids ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(store.Segment).ToList();
            dep = Parse(Str(b, "selectedIDdep"));
            ret = Parse(Str(b, "selectedIDret"));
            if (adt < 1 || adt + chd > 7 || inf > adt)
                return "Jumlah penumpang tidak valid";
            if (dep.Count == 0 || dep.Concat(ret).Any(x => x == null))
                return "Kelas yang dipilih tidak ditemukan";
            foreach (var x in dep.Concat(ret))
            {
                if (store.SeatsLeft(x.Leg, x.Fare, x.Etd) < adt + chd)
                    return $"Kursi kelas {x.Fare.Sub} penerbangan {x.Leg.No} tidak mencukupi";
                if (x.Etd < DateTime.Now)
                    return $"Penerbangan {x.Leg.No} sudah berangkat";
            }
            return null;
        }

        /// <summary>
        /// A booking from the summary: selectedIDdep/selectedIDret, adt/chd/inf, contact_name/contact_phone/contact_email
        /// and passengers (a JSON list of {type, title, first_name, last_name, birth_date, national, id_number,
        /// passport_number}). Held until the time limit, or issued at once from the deposit.
        /// </summary>
        static IResult Book(Store store, UserRecord user, JsonObject b, bool issue)
        {
            var (adt, chd, inf) = Pax(b);
            var error = Segments(store, b, adt, chd, inf, out var dep, out var ret);
            if (error != null)
                return Reply(400, error);
            JsonArray pax;
            try
            {
                pax = JsonNode.Parse(Str(b, "passengers") ?? "") as JsonArray;
            }
            catch (System.Text.Json.JsonException)
            {
                pax = null;
            }
            int Count(string type) => pax?.Count(p => Str(p as JsonObject, "type") == type) ?? -1;
            if (pax == null || Count("adt") != adt || Count("chd") != chd || Count("inf") != inf)
                return Reply(400, "Data penumpang tidak sesuai jumlah penumpang");
            if (pax.Any(p => string.IsNullOrWhiteSpace(Str(p as JsonObject, "first_name"))))
                return Reply(400, "Nama penumpang harus diisi");
            if (string.IsNullOrWhiteSpace(Str(b, "contact_name")) || string.IsNullOrWhiteSpace(Str(b, "contact_phone")))
                return Reply(400, "Data pemesan harus diisi");
            var now = DateTime.Now;
            var tx = new FlightTransaction
            {
                Id = 24001 + store.FlightTransactions.Count,
                User = user,
                International = dep.Concat(ret).Any(x => !store.IsDomesticAirport(x.Leg.Org) || !store.IsDomesticAirport(x.Leg.Des)),
                Adt = adt, Chd = chd, Inf = inf,
                Departure = dep, Return = ret,
                Passengers = pax,
                BuyerName = Str(b, "contact_name"), BuyerPhone = Str(b, "contact_phone"), BuyerEmail = Str(b, "contact_email") ?? "",
                TotalFare = dep.Concat(ret).Sum(x => Store.FarePrice(x.Fare, adt, chd, inf)),
                Pnr = "TV" + (store.FlightTransactions.Count + 1).ToString("D4"),
                Created = now,
                Expired = now + store.FlightTimeLimit,
            };
            tx.Nta = Store.FareNta(tx.TotalFare);
            if (issue && user.Balance < tx.Nta)
                return Reply(400, "Saldo tidak mencukupi untuk issued langsung");
            store.FlightTransactions.Add(tx);
            if (issue)
                Issue(store, tx);
            return Reply(200, "Booking berhasil", new JsonObject
            {
                ["transaction"] = Transaction(store, tx),
                ["booking"] = Bookings(tx)[0].DeepClone(),
            });
        }

        /// <summary>
        /// Issues a held booking: paid through the gateway, or else from the deposit.
        /// </summary>
        internal static string Issue(Store store, FlightTransaction tx)
        {
            if (tx.Status != "booking")
                return "Transaksi dengan status " + tx.Status + " tidak dapat diissued";
            if (tx.Expired <= DateTime.Now)
                return "Batas waktu pembayaran booking sudah lewat";
            if ((string)tx.Payment?["status"] != "payment-success" && !store.Charge(tx.User, tx.Nta, "flight|Issued tiket pesawat " + tx.Pnr + "|" + tx.Id))
                return "Saldo tidak mencukupi";
            tx.Status = "issued";
            var n = 0;
            foreach (JsonObject p in tx.Passengers)
                p["ticket"] = "126" + tx.Id.ToString("D7") + (++n);
            return null;
        }

        /// <summary>
        /// Why the transaction can't be paid now, or null.
        /// </summary>
        static string Payable(FlightTransaction tx)
        {
            if (tx.Status != "booking")
                return "Transaksi dengan status " + tx.Status + " tidak dapat dibayar";
            if (tx.Expired <= DateTime.Now)
                return "Batas waktu pembayaran booking sudah lewat";
            return (string)tx.Payment?["status"] == "payment-success" ? "Transaksi sudah dibayar" : null;
        }

        /// <summary>
        /// The transaction's payment through the gateway (its reference the transaction id), waiting until paid; paid
        /// at once when the deposit has paid it. The address of the gateway's page.
        /// </summary>
        static string Pay(Store store, HttpRequest req, FlightTransaction tx, string method, string name, decimal price, decimal admin, BankRecord bank, bool paid = false)
        {
            var payment = new JsonObject
            {
                ["payment_method_id"] = method == "grass" ? "00" : "01",
                ["payment_service_id"] = method,
                ["service_id"] = "1",
                ["total_payment"] = price + admin,
                ["admin"] = admin,
                ["status"] = paid ? "payment-success" : "waiting-payment",
                ["created_date"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                ["expired_at"] = tx.Expired.ToString("yyyy-MM-dd HH:mm:ss"),
                ["name"] = name,
                ["bank"] = bank == null ? null : new JsonObject { ["bank_name"] = bank.BankName, ["number"] = bank.Number, ["owner_name"] = bank.OwnerName },
            };
            tx.Payment = payment;
            var p = store.CreatePayment(req, tx.Id.ToString(), price + admin, "Tiket pesawat " + tx.Pnr, () => payment["status"] = "payment-success");
            if (paid)
                p.Status = "paid";
            return p.Url;
        }

        /// <summary>
        /// A refund or rebook request (FlightRefundReq): confirmed with the user's password, for passengers of an issued
        /// transaction on its departure and/or return leg (departure_passenger_id, return_passenger_id), none asked for
        /// there already; a QZ leg is not refunded; a rebook names the same flights on the new date and class
        /// (departure_fare_id, return_fare_id), kept as its Reason. Kept in Store.FlightRefunds or Store.FlightRebooks.
        /// </summary>
        static IResult Request(Store store, UserRecord user, JsonObject b, bool refund)
        {
            var word = refund ? "refund" : "rebook";
            if (Str(b, "password") != user.Password)
                return Reply(401, "Password salah");
            var tx = Find(store, user, b);
            if (tx == null)
                return Reply(404, "Transaksi tidak ditemukan");
            if (tx.Status != "issued")
                return Reply(400, "Hanya tiket yang sudah issued yang dapat di" + word);
            var list = refund ? store.FlightRefunds : store.FlightRebooks;
            var request = new FlightRequestRecord { Id = (refund ? 5001 : 7001) + list.Count, TransactionId = tx.Id, Created = DateTime.Now };
            var rebooked = new List<string>();
            foreach (var (dir, legs, key) in new[] { ("d", tx.Departure, "departure"), ("r", tx.Return, "return") })
            {
                var ids = (Str(b, key + "_passenger_id") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).ToList();
                if (ids.Count == 0)
                    continue;
                var nos = string.Join(",", legs.Select(x => x.Leg.No));
                if (legs.Count == 0)
                    return Reply(400, "Transaksi ini tidak memiliki penerbangan pulang");
                if (refund && legs.Any(x => x.Leg.Ac == "QZ"))
                    return Reply(400, "Penerbangan " + nos + " tidak dapat direfund");
                var pids = new List<long>();
                foreach (var id in ids)
                {
                    if (!long.TryParse(id, out var pid) || pid <= tx.Id * 10 || pid > tx.Id * 10 + tx.Passengers.Count)
                        return Reply(400, "Penumpang tidak ditemukan");
                    if (LegStatus(store, tx, pid, dir) != null)
                        return Reply(400, "Penumpang sudah diajukan refund atau rebook untuk penerbangan " + nos);
                    pids.Add(pid);
                }
                if (!refund)
                {
                    var segments = (Str(b, key + "_fare_id") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(store.Segment).ToList();
                    if (segments.Any(x => x == null) || string.Join(",", segments.Select(x => x.Leg.No)) != nos)
                        return Reply(400, "Jadwal baru penerbangan " + nos + " tidak ditemukan");
                    var seats = pids.Count(pid => Str(tx.Passengers[(int)(pid - tx.Id * 10 - 1)] as JsonObject, "type") != "inf");
                    var full = segments.FirstOrDefault(x => x.Etd < DateTime.Now || store.SeatsLeft(x.Leg, x.Fare, x.Etd) < seats);
                    if (full != null)
                        return Reply(400, $"Kursi kelas {full.Fare.Sub} penerbangan {full.Leg.No} tidak tersedia");
                    rebooked.AddRange(segments.Select(x => $"{x.Leg.No} kelas {x.Fare.Sub} {x.Etd:dd MMM yyyy HH:mm}"));
                }
                request.Legs.Add(dir);
                request.Passengers = request.Passengers.Union(pids).ToList();
            }
            if (request.Legs.Count == 0)
                return Reply(400, "Pilih penumpang dan penerbangan yang akan di" + word);
            if (!refund)
                request.Reason = string.Join(", ", rebooked);
            list.Add(request);
            var at = request.Created.ToString("yyyy-MM-dd HH:mm:ss");
            return Reply(200, "Permintaan " + word + " berhasil dikirim", new JsonObject
            {
                ["airlines_transaction_id"] = tx.Id,
                ["id"] = request.Id,
                ["created_at"] = at,
                ["updated_at"] = at,
            });
        }

        /// <summary>
        /// The status of a passenger's leg once a refund or rebook is asked for it, else null.
        /// </summary>
        static string LegStatus(Store store, FlightTransaction tx, long passengerId, string dir)
        {
            bool Asked(List<FlightRequestRecord> list) => list.Any(r => r.TransactionId == tx.Id && r.Legs.Contains(dir) && r.Passengers.Contains(passengerId));
            return Asked(store.FlightRefunds) ? "refund-processed" : Asked(store.FlightRebooks) ? "rebook-processed" : null;
        }

        static FlightTransaction Find(Store store, UserRecord user, JsonObject b)
        {
            var id = Str(b, "transaction_id");
            return store.FlightTransactions.FirstOrDefault(x => x.User == user && x.Id.ToString() == id);
        }

        static JsonObject Message(string code, string text) => new JsonObject { ["error_code"] = code, ["error_msg"] = text };

        static JsonArray Bookings(FlightTransaction tx)
        {
            JsonObject One(List<FlightSegment> legs, string dir, int n)
            {
                var price = legs.Sum(x => Store.FarePrice(x.Fare, tx.Adt, tx.Chd, tx.Inf));
                return new JsonObject
                {
                    ["id"] = tx.Id * 10 + n,
                    ["airlines_transaction_id"] = tx.Id,
                    ["airlines_code"] = legs[0].Leg.Ac,
                    ["origin"] = legs[0].Leg.Org,
                    ["destination"] = legs[legs.Count - 1].Leg.Des,
                    ["paxpaid"] = price,
                    ["status"] = tx.Status,
                    ["nta"] = Store.FareNta(price),
                    ["departure_date"] = legs[0].Etd.ToString("yyyy-MM-dd HH:mm:ss"),
                    ["transaction_commission"] = new JsonObject { ["nrc"] = price - Store.FareNta(price), ["member"] = price - Store.FareNta(price) },
                    ["itineraries"] = new JsonArray(legs.Select((x, i) => (JsonNode)new JsonObject
                    {
                        ["id"] = (tx.Id * 10 + n) * 10 + i,
                        ["airlines_booking_id"] = tx.Id * 10 + n,
                        ["pnr"] = tx.Pnr,
                        ["depart_return_id"] = dir,
                        ["leg"] = i + 1,
                        ["flight_number"] = x.Leg.No,
                        ["class"] = x.Fare.Sub,
                        ["std"] = x.Leg.Org,
                        ["sta"] = x.Leg.Des,
                        ["etd"] = x.Etd.ToString("yyyy-MM-dd HH:mm:ss"),
                        ["eta"] = x.Eta.ToString("yyyy-MM-dd HH:mm:ss"),
                        ["stop"] = 0,
                        ["baggages"] = new JsonArray(tx.Passengers.Select(p => (JsonNode)new JsonObject
                        {
                            ["fullname"] = (Str(p as JsonObject, "first_name") + " " + Str(p as JsonObject, "last_name")).Trim(),
                            ["weight"] = 0,
                        }).ToArray()),
                    }).ToArray()),
                };
            }
            var list = new JsonArray(One(tx.Departure, "d", 1));
            if (tx.Return.Count > 0)
                list.Add(One(tx.Return, "r", 2));
            return list;
        }

        /// <summary>
        /// A transaction in the app's report shape.
        /// </summary>
        static JsonObject Transaction(Store store, FlightTransaction tx)
        {
            var n = 0;
            var status = tx.Status == "issued" ? "issued" : tx.Status == "canceled" ? "canceled" : "booking";
            return new JsonObject
            {
                ["id"] = tx.Id.ToString(),
                ["user_id"] = tx.User.Id,
                ["trip_type_id"] = tx.Return.Count > 0 ? "R" : "O",
                ["international"] = tx.International ? 1 : 0,
                ["adt"] = tx.Adt.ToString(),
                ["chd"] = tx.Chd.ToString(),
                ["inf"] = tx.Inf.ToString(),
                ["total_fare"] = decimal.Round(tx.TotalFare).ToString(CultureInfo.InvariantCulture),
                ["expired"] = tx.Expired.ToString("yyyy-MM-dd HH:mm:ss"),
                ["server_time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                ["device"] = "android",
                ["buyer_id"] = tx.User.Id,
                ["created_at"] = tx.Created.ToString("yyyy-MM-dd HH:mm:ss"),
                ["updated_at"] = tx.Created.ToString("yyyy-MM-dd HH:mm:ss"),
                ["status"] = tx.Status,
                ["origin"] = tx.Departure[0].Leg.Org,
                ["destination"] = tx.Departure[tx.Departure.Count - 1].Leg.Des,
                ["airlines_code"] = tx.Departure[0].Leg.Ac,
                ["pnr"] = tx.Pnr,
                ["commission"] = new JsonObject { ["nrc"] = tx.TotalFare - tx.Nta, ["np"] = 3, ["fsb"] = 0, ["member"] = tx.TotalFare - tx.Nta },
                ["first_flight_number"] = tx.Departure[0].Leg.No,
                ["booking"] = Bookings(tx),
                ["passengers"] = new JsonArray(tx.Passengers.Select(x =>
                {
                    var p = (JsonObject)x;
                    n++;
                    return (JsonNode)new JsonObject
                    {
                        ["id"] = tx.Id * 10 + n,
                        ["airlines_transaction_id"] = tx.Id,
                        ["type"] = Str(p, "type"),
                        ["title"] = Str(p, "title"),
                        ["first_name"] = Str(p, "first_name"),
                        ["last_name"] = Str(p, "last_name") ?? "",
                        ["birth_date"] = Str(p, "birth_date"),
                        ["national"] = Str(p, "national") ?? "ID",
                        ["pivot"] = new JsonObject
                        {
                            ["airlines_transaction_id"] = tx.Id,
                            ["passenger_id"] = tx.Id * 10 + n,
                            ["departure_status"] = LegStatus(store, tx, tx.Id * 10 + n, "d") ?? status,
                            ["departure_ticket"] = Str(p, "ticket"),
                            ["return_status"] = tx.Return.Count > 0 ? LegStatus(store, tx, tx.Id * 10 + n, "r") ?? status : null,
                            ["return_ticket"] = tx.Return.Count > 0 ? Str(p, "ticket") : null,
                        },
                    };
                }).ToArray()),
                ["buyer"] = new JsonObject { ["name"] = tx.BuyerName, ["email"] = tx.BuyerEmail, ["phone"] = tx.BuyerPhone },
                ["payment"] = tx.Payment?.DeepClone(),
            };
        }
    }
}
