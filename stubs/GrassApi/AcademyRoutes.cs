// Part of the stand-in for the app's REST backend: the script the app calls at its own address (Constants.SCRIPT_ENDPOINT,
// here /script/exec): GET with one media key (?enctut=1, ?edukasi=1, ...) lists that key's media, POST with comment and
// react takes a feedback; and the product demo list on the main API (/contents/demo-produk-minreal).
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using static GrassApi.Wire;

namespace GrassApi
{
    internal static class AcademyRoutes
    {
        public static void Map(RouteGroupBuilder rest, Store store, IEndpointRouteBuilder root)
        {
            // details is the bare list; a key the script doesn't serve gets 404 and an empty list.
            root.MapGet("/script/exec", (HttpRequest req) =>
            {
                lock (store.Sync)
                {
                    var list = req.Query.Keys.Select(store.Media).FirstOrDefault(m => m != null);
                    var body = new JsonObject
                    {
                        ["status"] = list == null ? Status(404, "Konten tidak ditemukan") : Status(200, "OK"),
                        ["details"] = list ?? new JsonArray(),
                    };
                    return Results.Text(body.ToJsonString(), "application/json; charset=utf-8");
                }
            });

            // The app's comment ends with the user's own words after a blank line, in asterisks: those must not be empty.
            root.MapPost("/script/exec", (HttpRequest req) =>
            {
                var comment = req.Query["comment"].ToString();
                var words = comment.Substring(comment.LastIndexOf("\n\n", StringComparison.Ordinal) + 1).Trim().Trim('*').Trim();
                int.TryParse(req.Query["react"], out var react);
                var ok = words.Length > 0;
                if (ok)
                {
                    lock (store.Sync)
                        store.Feedbacks.Add(new FeedbackRecord { Comment = comment, React = react, Time = DateTimeOffset.Now });
                }
                var body = new JsonObject
                {
                    ["status"] = ok ? 200 : 400,
                    ["message"] = ok ? "Masukan diterima" : "komentar tidak boleh kosong",
                };
                return Results.Text(body.ToJsonString(), "application/json; charset=utf-8");
            });

            rest.MapSignedIn("/contents/demo-produk-minreal", store, (s, b, req) =>
                Reply(200, "OK", new JsonObject { ["data"] = store.ProductDemos }));
        }
    }
}
