// Part of the stand-in for the app's REST backend: the deposit's top-up banks, top-up tickets (request, transfer
// proof, history, cancel) and the balance book of every movement of the deposit.
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using static GrassApi.Wire;

namespace GrassApi
{
    internal static class DepositRoutes
    {
        public static void Map(RouteGroupBuilder rest, Store store)
        {
            rest.MapSignedIn("/deposits/bank_lists", store, (s, b, req) =>
                Reply(200, "Berhasil mendapatkan list bank.", new JsonObject
                {
                    ["banks"] = new JsonArray(store.Deposit.Banks.Select(x => (JsonNode)BankJson(x)).ToArray()),
                }));

            // Body: client_id, nominal, bank_id, note.
            rest.MapSignedIn("/deposits/ticket", store, (s, b, req) =>
            {
                var bank = store.Deposit.Banks.FirstOrDefault(x => x.Id.ToString() == Str(b, "bank_id") && x.Status == 1);
                if (bank == null)
                    return Reply(400, "Rekening tujuan tidak ditemukan");
                if (!long.TryParse(Str(b, "nominal"), out var nominal) || nominal <= 0)
                    return Reply(400, "Nominal tidak valid");
                var ticket = store.OpenTicket(s.User, bank, nominal, Str(b, "note"));
                return Reply(200, "Tiket deposit berhasil", new JsonObject { ["ticket"] = TicketJson(ticket) });
            });

            // Body: client_id, exp_from, exp_to (yyyy-MM-dd, or "" for no bound on the ticket's expiry date).
            rest.MapSignedIn("/deposits/ticket/histories", store, (s, b, req) =>
            {
                var from = DateTime.TryParse(Str(b, "exp_from"), out var f) ? f.Date : DateTime.MinValue;
                var to = DateTime.TryParse(Str(b, "exp_to"), out var t) ? t.Date : DateTime.MaxValue.Date;
                var tickets = store.Tickets.Where(x => x.UserId == s.User.Id && x.Expired.Date >= from && x.Expired.Date <= to);
                return Reply(200, "Success get histories", new JsonObject
                {
                    ["ticket_histories"] = new JsonArray(tickets.Select(x => (JsonNode)TicketJson(x)).ToArray()),
                });
            });

            // Body: client_id, id.
            rest.MapSignedIn("/deposits/ticket/cancel", store, (s, b, req) =>
            {
                var ticket = store.Tickets.FirstOrDefault(x => x.UserId == s.User.Id && x.Id.ToString() == Str(b, "id"));
                if (ticket == null)
                    return Reply(404, "Tiket tidak ditemukan");
                if (ticket.Status == "cancel" || ticket.Status == "accepted")
                    return Reply(400, "Tiket sudah " + (ticket.Status == "cancel" ? "dibatalkan" : "diterima"));
                ticket.Status = "cancel";
                ticket.UpdatedAt = DateTimeOffset.Now;
                return Reply(200, "Tiket berhasil dibatalkan");
            });

            // multipart/form-data: id (and client_id), the photo as the part "image".
            rest.MapPost("/deposits/ticket/transfer", async (HttpRequest req) =>
            {
                var form = req.HasFormContentType ? await req.ReadFormAsync() : null;
                var image = form?.Files["image"];
                byte[] proof = null;
                if (image != null && image.Length > 0)
                {
                    using (var ms = new MemoryStream())
                    {
                        await image.CopyToAsync(ms);
                        proof = ms.ToArray();
                    }
                }
                lock (store.Sync)
                {
                    var s = Authorize(req, store);
                    if (s == null)
                        return SessionEnded();
                    var ticket = store.Tickets.FirstOrDefault(x => x.UserId == s.User.Id && x.Id.ToString() == form?["id"].ToString());
                    if (ticket == null)
                        return Reply(404, "Tiket tidak ditemukan");
                    if (ticket.Status != "waiting-transfer")
                        return Reply(400, "Tiket tidak menunggu transfer");
                    if (ticket.Expired <= DateTimeOffset.Now)
                        return Reply(400, "Tiket sudah kadaluarsa");
                    if (proof == null)
                        return Reply(400, "Bukti transfer belum dilampirkan");
                    ticket.Proof = proof;
                    ticket.ProofName = Path.GetFileName(image.FileName);
                    ticket.Status = "waiting-confirmation";
                    ticket.UpdatedAt = DateTimeOffset.Now;
                    return Reply(200, "Bukti transfer diterima", new JsonObject { ["ticket"] = TicketJson(ticket) });
                }
            });

            // The balance book: the user's movements (payments through Store.Charge, top-ups through Store.Credit).
            rest.MapSignedIn("/deposits/histories", store, (s, b, req) =>
                Reply(200, "OK", new JsonObject
                {
                    ["deposit_histories"] = new JsonArray(store.Movements.Where(m => m.UserId == s.User.Id).Select(m => (JsonNode)new JsonObject
                    {
                        ["id"] = m.Id,
                        ["deposit"] = (long)(m.BalanceAfter - m.Amount),
                        ["debit"] = (long)Math.Max(0, -m.Amount),
                        ["credit"] = (long)Math.Max(0, m.Amount),
                        ["note"] = m.Description ?? "",
                        ["created_at"] = Time(m.Time),
                        ["updated_at"] = Time(m.Time),
                    }).ToArray()),
                }));
        }

        static JsonObject BankJson(DepositBank x)
        {
            return new JsonObject
            {
                ["id"] = x.Id,
                ["bank_name"] = x.BankName,
                ["number"] = x.Number,
                ["owner_name"] = x.OwnerName,
                ["status"] = x.Status,
                ["admin"] = x.Admin,
            };
        }

        static JsonObject TicketJson(TicketRecord x)
        {
            return new JsonObject
            {
                ["id"] = x.Id,
                ["sip_bank_id"] = x.Bank.Id,
                ["nominal_request"] = (long)x.NominalRequest,
                ["unique_code"] = x.UniqueCode,
                ["nominal"] = (long)x.Nominal,
                ["admin"] = (long)x.Admin,
                ["total"] = (long)x.Total,
                ["note"] = x.Note,
                ["status"] = x.Status,
                ["confirmation"] = x.Proof != null,
                ["created_at"] = Time(x.CreatedAt),
                ["updated_at"] = Time(x.UpdatedAt),
                ["expired"] = Time(x.Expired),
                ["server_time"] = Time(DateTimeOffset.Now),
                ["bank"] = BankJson(x.Bank),
            };
        }
    }
}
