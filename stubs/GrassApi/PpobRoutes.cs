// Part of the stand-in for the app's REST backend: bills (PPOB) and phone credit (pulsa). Services and products, the
// bill of a customer number, payment from the deposit confirmed by the user's PIN (status 405 asks for it), the
// reports and details of this run's transactions, and the receipt: a small PDF made from the record, served from the
// base address as the app asks for it.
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
    internal static class PpobRoutes
    {
        public static void Map(RouteGroupBuilder rest, Store store, IEndpointRouteBuilder root)
        {
            rest.MapSignedIn("/ppob/services", store, (s, b, req) =>
                Reply(200, "Berhasil mendapatkan service", new JsonArray(store.PpobServices.Select(x => (JsonNode)new JsonObject
                {
                    ["id"] = x.Id,
                    ["name"] = x.Name,
                    ["code"] = x.Code,
                    ["type"] = x.Type,
                    ["stat"] = x.Stat,
                }).ToArray())));

            // The products of a service; the id of an e-money product gives its nominals.
            rest.MapSignedIn("/ppob/services/products", store, (s, b, req) =>
            {
                var id = Str(b, "service_id");
                var list = store.PpobServices.Any(x => x.Id.ToString() == id)
                    ? store.PpobProducts.Where(p => p.ServiceId.ToString() == id && p.ParentId == null)
                    : store.PpobProducts.Where(p => p.ParentId?.ToString() == id);
                if (!list.Any())
                    return Reply(404, "Produk tidak ditemukan", new JsonArray());
                return Reply(200, "Berhasil mendapatkan produk", new JsonArray(list.Select(p => (JsonNode)new JsonObject
                {
                    ["id"] = p.Id,
                    ["name"] = p.Name,
                    ["code"] = p.Code,
                    ["type"] = p.Kind,
                    ["stat"] = 1,
                }).ToArray()));
            });

            rest.MapSignedIn("/ppob/inquiry", store, (s, b, req) =>
            {
                var service = store.PpobServices.FirstOrDefault(x => x.Id.ToString() == Str(b, "service_id"));
                var product = store.PpobProducts.FirstOrDefault(p => p.Id.ToString() == Str(b, "product_id") && p.ServiceId == service?.Id);
                if (service == null || product == null)
                    return Reply(400, "Produk tidak sesuai dengan layanan");
                if (service.Stat != 1)
                    return Reply(400, "Maaf, layanan " + service.Name + " sedang tidak tersedia");
                if (product.Kind != "bill" && product.Nominal <= 0)
                    return Reply(400, "Pilih nominal terlebih dahulu");
                var customer = store.PpobCustomer(service.Id, Str(b, "number"));
                if (customer == null)
                    return Reply(404, "Nomor pelanggan " + Str(b, "number") + " tidak ditemukan");
                var q = store.NewPpobInquiry(s.User, service, product, customer, DateTime.Now);
                return Reply(200, "Berhasil inquiry", new JsonObject
                {
                    ["noid"] = q.Number,
                    ["nama"] = q.CustomerName,
                    ["tarif"] = q.Tarif,
                    ["bill_qty"] = q.Period == null ? null : "1",
                    ["periode"] = q.Period,
                    ["nominal"] = q.Nominal,
                    ["admin"] = q.Admin,
                    ["nra"] = Nra(q).ToString(CultureInfo.InvariantCulture),
                    ["product"] = q.ProductName,
                    ["price"] = q.Price,
                    ["commission"] = q.Commission,
                    ["nrc"] = 0,
                    ["np"] = q.Commission / 1000.0,
                    ["total_amount"] = q.Total,
                    ["inquiry_id"] = q.Id,
                    ["deposit_balance"] = s.User.Balance.ToString("0.00", CultureInfo.InvariantCulture),
                });
            });

            rest.MapSignedIn("/ppob/transaction", store, (s, b, req) =>
            {
                var q = store.PpobInquiries.FirstOrDefault(x => x.Id == Str(b, "inquiry_id") && x.UserId == s.User.Id && x.ServiceId != Store.PulsaServiceId);
                if (q == null)
                    return Reply(404, "Inquiry tidak ditemukan, silakan cek tagihan lagi");
                if (Str(b, "service_id") != q.ServiceId.ToString() || Str(b, "product_id") != q.ProductId.ToString() || Str(b, "number") != q.Number)
                    return Reply(400, "Data transaksi tidak sesuai dengan inquiry");
                var refused = Pay(store, s.User, q, Str(b, "pin"), out var tx);
                if (refused != null)
                    return refused;
                var t = Transaction(tx);
                t["service"] = q.ServiceId.ToString("D5");
                t["nra"] = Nra(q).ToString(CultureInfo.InvariantCulture);
                t["commission"] = Commission(q, false);
                t["sip_service"] = SipService(q);
                var detail = new JsonObject { ["customer_name"] = q.CustomerName, ["nominal"] = q.Nominal, ["admin"] = q.Admin };
                if (q.Kind == "token")
                {
                    detail["kwh"] = tx.Detail.First(x => x.Key == "kwh").Value;
                    detail["golongan_daya"] = q.Tarif;
                    detail["token"] = tx.Token;
                }
                detail["reff"] = tx.Reff;
                detail["ppob_transaction_id"] = tx.Id;
                detail["created_at"] = Time(tx.CreatedAt);
                detail["updated_at"] = Time(tx.CreatedAt);
                detail["id"] = tx.Id;
                return Reply(200, "Berhasil payment " + q.ProductName + " - " + tx.Id, new JsonObject { ["transaction"] = t, ["detail_transaction"] = detail });
            });

            // This run's bill and pulsa transactions of the user, newest first; start_date and end_date (yyyy-MM-dd,
            // both inclusive) narrow them when given, status too.
            rest.MapSignedIn("/ppob/reports", store, (s, b, req) =>
            {
                var list = store.PpobTransactions.Where(t => t.UserId == s.User.Id);
                var from = Str(b, "start_date");
                var to = Str(b, "end_date");
                if (!string.IsNullOrEmpty(from) || !string.IsNullOrEmpty(to))
                {
                    if (!TryDate(from, out var start)
                        || !TryDate(to, out var end))
                        return Reply(400, "Format tanggal tidak valid", new JsonArray());
                    list = list.Where(t => t.CreatedAt.Date >= start && t.CreatedAt.Date <= end);
                }
                var status = Str(b, "status");
                if (!string.IsNullOrEmpty(status))
                    list = list.Where(t => string.Equals(t.Status, status, StringComparison.OrdinalIgnoreCase));
                return Reply(200, "Berhasil mendapatkan report", new JsonArray(list.OrderByDescending(t => t.CreatedAt).Select(t =>
                {
                    var row = Transaction(t);
                    row["sip_service_id"] = t.Inquiry.ProductId;
                    row["service"] = t.Inquiry.ServiceId.ToString();
                    row["qty"] = 1;
                    row["nra"] = Nra(t.Inquiry);
                    row["commission"] = Commission(t.Inquiry, false);
                    row["sip_service"] = SipService(t.Inquiry);
                    return (JsonNode)row;
                }).ToArray()));
            });

            rest.MapSignedIn("/ppob/reports/detail", store, (s, b, req) =>
            {
                var t = store.PpobTransactions.FirstOrDefault(x => x.Id.ToString() == Str(b, "transaction_id") && x.UserId == s.User.Id);
                if (t == null)
                    return Reply(404, "Transaksi tidak ditemukan");
                var row = Transaction(t);
                row["service"] = t.Inquiry.ServiceId;
                row["qty"] = 1;
                row["nra"] = Nra(t.Inquiry);
                row["nta_member"] = t.Inquiry.Total;
                row["on_check"] = 0;
                var detail = new JsonObject();
                foreach (var d in t.Detail)
                    detail[d.Key] = d.Value;
                row["detail"] = detail;
                row["commission"] = Commission(t.Inquiry, true);
                row["parent_product_name"] = t.Inquiry.ParentName;
                row["sip_service"] = SipService(t.Inquiry);
                return Reply(200, "Berhasil mendapatkan detail report", new JsonObject { ["transactions"] = row });
            });

            rest.MapSignedIn("/pulsa/operators", store, (s, b, req) =>
                Reply(200, "Berhasil mendapatkan operator", new JsonObject
                {
                    ["operators"] = new JsonArray(store.PulsaOperators.Select(o => (JsonNode)new JsonObject
                    {
                        ["id"] = o.Id,
                        ["name"] = o.Name,
                        ["type"] = o.Type,
                        ["code"] = o.Code,
                    }).ToArray()),
                }));

            // The nominals of an operator: the Indosat Pure Data packages with ipd "1", the others without.
            rest.MapSignedIn("/pulsa/nominal", store, (s, b, req) =>
            {
                var op = store.PulsaOperators.FirstOrDefault(o => o.Id.ToString() == Str(b, "operator_id"));
                if (op == null)
                    return Reply(404, "Operator tidak ditemukan");
                var ipd = Str(b, "ipd") == "1";
                var list = store.PulsaNominals.Where(n => n.OperatorId == op.Id && n.Ipd == ipd).ToList();
                if (list.Count == 0)
                    return Reply(404, ipd ? "Paket Indosat Pure Data hanya untuk nomor Indosat" : "Produk untuk operator " + op.Name + " belum tersedia");
                return Reply(200, "Berhasil mendapatkan nominal", new JsonObject
                {
                    ["nominal"] = new JsonArray(list.Select(n => (JsonNode)new JsonObject
                    {
                        ["id"] = n.Id,
                        ["name"] = n.Name,
                        ["type"] = n.Type,
                        ["code"] = n.Code,
                    }).ToArray()),
                });
            });

            rest.MapSignedIn("/pulsa/nominal/indosat", store, (s, b, req) =>
            {
                var list = store.PulsaNominals.Where(n => n.Ipd).ToList();
                return Reply(200, "Berhasil mendapatkan nominal", new JsonObject
                {
                    ["phone"] = s.User.MemberPhone,
                    ["status"] = store.OperatorOf(s.User.MemberPhone)?.Id == list.FirstOrDefault()?.OperatorId,
                    ["message"] = "Indosat Pure Data: kuota penuh 24 jam untuk semua nomor Indosat",
                    ["nominal"] = new JsonArray(list.Select((n, i) => (JsonNode)new JsonObject
                    {
                        ["id"] = n.Id,
                        ["name"] = n.Name,
                        ["code"] = n.Code,
                        ["supplier_id"] = n.OperatorId,
                        ["type"] = n.Type,
                        ["position"] = i + 1,
                        ["url_image"] = n.UrlImage,
                    }).ToArray()),
                });
            });

            rest.MapSignedIn("/pulsa/inquiry", store, (s, b, req) =>
            {
                var nominal = store.PulsaNominals.FirstOrDefault(n => n.Id.ToString() == Str(b, "nominal_id"));
                if (nominal == null)
                    return Reply(404, "Produk tidak ditemukan");
                var number = Store.NormalizePhone(Str(b, "number"));
                if (number.Length < 10 || number.Length > 13 || !number.All(char.IsDigit))
                    return Reply(400, "Nomor tujuan tidak valid");
                var op = store.PulsaOperators.First(o => o.Id == nominal.OperatorId);
                if (store.OperatorOf(number) != op)
                    return Reply(400, "Nomor " + number + " bukan nomor " + op.Name);
                var q = store.NewPulsaInquiry(s.User, nominal, op, number);
                return Reply(200, "Berhasil inquiry", new JsonObject
                {
                    ["number"] = q.Number,
                    ["nominal_id"] = nominal.Id.ToString(),
                    ["name"] = q.ProductName,
                    ["price"] = q.Price,
                    ["admin"] = q.Admin,
                    ["nrc"] = 0,
                    ["np"] = q.Commission / 1000.0,
                    ["commission"] = q.Commission,
                    ["inquiry_id"] = q.Id,
                    ["deposit_balance"] = s.User.Balance.ToString("0.00", CultureInfo.InvariantCulture),
                });
            });

            rest.MapSignedIn("/pulsa/transaction", store, (s, b, req) =>
            {
                var q = store.PpobInquiries.FirstOrDefault(x => x.Id == Str(b, "inquiry_id") && x.UserId == s.User.Id && x.ServiceId == Store.PulsaServiceId);
                if (q == null)
                    return Reply(404, "Inquiry tidak ditemukan, silakan pilih nominal lagi");
                var refused = Pay(store, s.User, q, Str(b, "pin"), out var tx);
                if (refused != null)
                    return refused;
                var t = Transaction(tx);
                t["sip_service_id"] = q.ProductId;
                t["nra"] = Nra(q);
                return Reply(200, "Berhasil membeli " + q.ProductName, new JsonObject { ["transaction"] = t });
            });

            root.MapGet("/ppob/receipt/{id}", (string id) =>
            {
                lock (store.Sync)
                {
                    var t = store.PpobTransactions.FirstOrDefault(x => x.Id.ToString() == id && x.Status == "SUCCESS");
                    if (t == null)
                        return Results.NotFound();
                    var q = t.Inquiry;
                    var lines = new List<string>
                    {
                        "TordaVia - Struk Pembayaran " + q.ParentName,
                        "No. Transaksi: " + t.Id,
                        "Tanggal: " + t.CreatedAt.ToString("dd-MM-yyyy HH:mm", CultureInfo.InvariantCulture),
                        "Produk: " + q.ProductName,
                        "Nomor: " + q.Number,
                    };
                    lines.AddRange(t.Detail.Select(d => CultureInfo.InvariantCulture.TextInfo.ToTitleCase(d.Key.Replace("_", " ")) + ": " + d.Value));
                    lines.Add("Total Bayar: " + Rupiah(q.Price));
                    lines.Add("Status: " + t.Status);
                    return Results.File(Wire.Pdf(lines), "application/pdf", "struk-ppob-" + t.Id + ".pdf");
                }
            });
        }

        /// <summary>
        /// Checks the PIN and pays the inquiry once: the refusal to reply, or null with the transaction.
        /// </summary>
        static IResult Pay(Store store, UserRecord user, PpobInquiry q, string pin, out PpobTransaction tx)
        {
            tx = null;
            if (q.Used)
                return Reply(400, "Transaksi ini sudah dibayar");
            if (user.Pin == null)
                return Reply(403, "Anda diwajibkan menyetel PIN untuk keperluan transaksi.");
            if (string.IsNullOrEmpty(pin))
                return Reply(405, "Masukkan PIN untuk melanjutkan transaksi");
            if (pin != user.Pin)
                return Reply(405, "PIN yang Anda masukkan salah");
            tx = store.PayPpob(user, q);
            return tx == null ? Reply(400, "Saldo deposit Anda tidak mencukupi untuk transaksi ini") : null;
        }

        /// <summary>
        /// The fields every transaction shape shares.
        /// </summary>
        static JsonObject Transaction(PpobTransaction t)
        {
            return new JsonObject
            {
                ["id"] = t.Id,
                ["number"] = t.Inquiry.Number,
                ["pr"] = 0,
                ["paxpaid"] = t.Inquiry.Price,
                ["markup"] = 0,
                ["nta"] = t.Inquiry.Total,
                ["status"] = t.Status,
                ["device"] = "android",
                ["created_at"] = Time(t.CreatedAt),
                ["updated_at"] = Time(t.CreatedAt),
                ["product_name"] = t.Inquiry.ProductName,
            };
        }

        /// <summary>
        /// The margin on a sale: the admin fee of a bill, the commission of pulsa.
        /// </summary>
        static long Nra(PpobInquiry q) => Math.Max(q.Admin, q.Commission);

        static JsonObject Commission(PpobInquiry q, bool npAsText)
        {
            var np = q.Commission / 1000.0;
            return new JsonObject
            {
                ["nra"] = Nra(q),
                ["pusat"] = Nra(q) - q.Commission,
                ["nrc"] = 0,
                ["np"] = npAsText ? JsonValue.Create(np.ToString("0.000", CultureInfo.InvariantCulture)) : JsonValue.Create(np),
                ["fsb"] = q.Commission,
                ["member"] = q.Commission,
                ["upline"] = 0,
                ["share"] = 0,
            };
        }

        static JsonObject SipService(PpobInquiry q)
        {
            return new JsonObject { ["id"] = q.ProductId, ["name"] = q.ProductName, ["code"] = q.ProductCode };
        }

        /// <summary>
        /// A one-page PDF (Helvetica) with one text line per entry.
        /// </summary>
    }
}
