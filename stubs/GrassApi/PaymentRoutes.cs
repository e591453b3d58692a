// Part of the stand-in for the app's REST backend: the payment gateway's own page, GET /pay/ID (outside /rest). Unpaid,
// it says so and refreshes itself every 2 seconds; paid or cancelled, it sends the phone on to the return address the
// app watches (Store.Payments.cs).
using System;
using System.Linq;
using System.Net;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using static GrassApi.Wire;

namespace GrassApi
{
    internal static class PaymentRoutes
    {
        public const string ReturnUrl = "https://payment-return.example/";

        public static void Map(Store store, IEndpointRouteBuilder root)
        {
            root.MapGet("/pay/{id}", (string id) =>
            {
                lock (store.Sync)
                {
                    var p = store.Payments.FirstOrDefault(x => x.Id.ToString() == id);
                    if (p == null)
                        return Results.Content(Page("Pembayaran tidak ditemukan", ""), "text/html; charset=utf-8", null, StatusCodes.Status404NotFound);
                    if (p.Status != "unpaid")
                        return Results.Redirect(ReturnUrl + "?success=" + (p.Status == "paid" ? "true" : "false") + "&transaction_id=" + Uri.EscapeDataString(p.Reference));
                    return Results.Content(Page("Menunggu Pembayaran", "<meta http-equiv=\"refresh\" content=\"2\">",
                        WebUtility.HtmlEncode(p.Description ?? ""), "Total: " + Rupiah(p.Amount), "Halaman ini diperbarui otomatis setelah pembayaran diterima."),
                        "text/html; charset=utf-8");
                }
            });
        }

        static string Page(string title, string head, params string[] lines)
        {
            return "<!DOCTYPE html><html><head><meta charset=\"utf-8\">" + head + "<title>" + title + "</title></head><body><h3>" + title + "</h3>"
                + string.Concat(lines.Select(l => "<p>" + l + "</p>")) + "</body></html>";
        }
    }
}
