// Part of the stand-in for the app's REST backend: the signed-in user's home settings, PIN setup, location,
// balance, news and the home banners.
using System;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Routing;
using static GrassApi.Wire;

namespace GrassApi
{
    internal static class HomeRoutes
    {
        public static void Map(RouteGroupBuilder rest, Store store)
        {
            // details always carries required, optional and indosat: the app reads them unguarded.
            rest.MapSignedIn("/home", store, (s, b, req) =>
            {
                var home = store.Home;
                var required = Action(s.User.Pin == null ? "set_pin" : "", s.User.Pin == null ? "Anda diwajibkan menyetel PIN untuk keperluan transaksi." : "");
                var optional = home.UpdateApp ? Action("update_app", "Versi terbaru aplikasi sudah tersedia.")
                    : home.Campaigns.Count > 0 ? Action("notif_app", "", home.Campaigns.Select(c => (JsonNode)new JsonObject
                    {
                        ["page"] = c.Page,
                        ["img_url"] = c.ImgUrl,
                        ["btn_label"] = c.BtnLabel,
                        ["btn_action"] = c.BtnAction,
                    }).ToArray())
                    : Action("", "");
                return Reply(200, "OK", new JsonObject
                {
                    ["required"] = required,
                    ["optional"] = optional,
                    ["indosat"] = new JsonObject { ["show"] = home.Indosat.Show, ["url_image"] = home.Indosat.UrlImage ?? "" },
                });
            });

            rest.MapSignedIn("/users/set_pin", store, (s, b, req) =>
            {
                var pin = Str(b, "new_pin_validation");
                if (pin == null || !Regex.IsMatch(pin, @"^\d{6}$"))
                    return Reply(400, "PIN harus 6 digit angka");
                if (s.User.Pin != null)
                    return Reply(400, "PIN sudah diatur, gunakan menu Ubah PIN");
                s.User.Pin = pin;
                return Reply(200, "PIN berhasil disimpan");
            });

            rest.MapSignedIn("/locations/update", store, (s, b, req) =>
            {
                if (!double.TryParse(Str(b, "latitude"), NumberStyles.Float, CultureInfo.InvariantCulture, out var lat)
                    || !double.TryParse(Str(b, "longitude"), NumberStyles.Float, CultureInfo.InvariantCulture, out var lng)
                    || Math.Abs(lat) > 90 || Math.Abs(lng) > 180)
                    return Reply(400, "Lokasi tidak valid");
                s.User.Latitude = lat.ToString(CultureInfo.InvariantCulture);
                s.User.Longitude = lng.ToString(CultureInfo.InvariantCulture);
                return Reply(200, "Lokasi berhasil diperbarui");
            });

            rest.MapSignedIn("/deposits/balance", store, (s, b, req) =>
                Reply(200, "OK", new JsonObject { ["deposit"] = Rupiah(s.User.Balance), ["deposit_total"] = s.User.Balance }));

            // Newest first; the body may carry page (from 1) and limit (default 10).
            rest.MapSignedIn("/supports/news", store, (s, b, req) =>
            {
                var page = int.TryParse(Str(b, "page"), out var p) && p > 0 ? p : 1;
                var limit = int.TryParse(Str(b, "limit"), out var l) && l > 0 ? l : 10;
                var news = store.News.OrderByDescending(n => n.CreatedAt).Skip((page - 1) * limit).Take(limit);
                return Reply(200, "OK", new JsonObject { ["news"] = new JsonArray(news.Select(n => (JsonNode)NewsJson(n)).ToArray()) });
            });

            rest.MapSignedIn("/supports/news/detail", store, (s, b, req) =>
            {
                var id = req.Query["news_id"].ToString();
                var news = store.News.FirstOrDefault(n => n.Id.ToString() == id);
                return news == null ? Reply(404, "Berita tidak ditemukan") : Reply(200, "OK", new JsonObject { ["news"] = NewsJson(news) });
            });

            rest.MapGet("/banners/home", () =>
            {
                lock (store.Sync)
                {
                    return Reply(200, "OK", new JsonArray(store.Banners.Select(x => (JsonNode)new JsonObject
                    {
                        ["id"] = x.Id,
                        ["photo"] = x.Photo,
                        ["description"] = x.Description,
                        ["link"] = x.Link,
                    }).ToArray()));
                }
            });
        }

        static JsonObject Action(string user, string msg, params JsonNode[] contents)
        {
            return new JsonObject { ["user"] = user, ["msg"] = msg, ["contents"] = new JsonArray(contents) };
        }

        static JsonObject NewsJson(NewsRecord n)
        {
            return new JsonObject
            {
                ["id"] = n.Id,
                ["title"] = n.Title ?? "",
                ["content"] = n.Content ?? "",
                ["created_at"] = Time(n.CreatedAt),
                ["updated_at"] = Time(n.CreatedAt),
                ["deleted_at"] = null,
                ["url"] = null,
                ["picture"] = n.Picture == null ? null : new JsonObject
                {
                    ["id"] = n.Picture.Id,
                    ["announcement_id"] = n.Id,
                    ["file_name"] = n.Picture.FileName,
                    ["url"] = n.Picture.Url,
                },
            };
        }
    }
}
