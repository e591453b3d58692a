// Part of the stand-in for the app's REST backend: hotels. Keyword search over countries, cities and hotels; the
// paged search of a city or country with name search, sort and filter; a hotel's detail with its free rooms;
// booking with its own number, price and time limit; the payment link; the reports of this run's bookings and
// the voucher, a small PDF made from the booking.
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
    internal static class HotelRoutes
    {
        const int PageSize = 5;

        static readonly (string Name, string Value)[] Sorts =
        {
            ("Harga Terendah", "price_asc"), ("Harga Tertinggi", "price_desc"), ("Bintang Tertinggi", "star_desc"), ("Nama A-Z", "name_asc"),
        };

        public static void Map(RouteGroupBuilder rest, Store store, IEndpointRouteBuilder root)
        {
            rest.MapSignedIn("/hotels/search_keyword", store, (s, b, req) =>
            {
                var kw = (Str(b, "keyword") ?? "").Trim();
                if (kw.Length < 3)
                    return Reply(400, "Kata kunci minimal 3 huruf");
                var h = store.Hotel;
                bool Match(string name) => name.Contains(kw, StringComparison.OrdinalIgnoreCase);
                string CountryOf(string cityId) => store.HotelCountry(store.HotelCity(cityId).Country).Name;
                JsonNode Item(string id, string code, string name, string city, string country) =>
                    new JsonObject { ["id"] = id, ["code"] = code, ["name"] = name, ["city"] = city, ["country"] = country };
                return Reply(200, "OK", new JsonObject
                {
                    ["country"] = new JsonArray(h.Countries.Where(c => Match(c.Name)).Select(c => Item(c.Id, c.Id, c.Name, "", c.Name)).ToArray()),
                    ["city"] = new JsonArray(h.Cities.Where(c => Match(c.Name)).Select(c => Item(c.Id, c.Id, c.Name, c.Name, CountryOf(c.Id))).ToArray()),
                    ["hotel"] = new JsonArray(h.Hotels.Where(x => Match(x.Name))
                        .Select(x => Item(x.Code, x.Code, x.Name, store.HotelCity(x.City).Name, CountryOf(x.City))).ToArray()),
                });
            });

            rest.MapSignedIn("/hotels/search_city", store, (s, b, req) => Search(store, b, req, false));
            rest.MapSignedIn("/hotels/search_country", store, (s, b, req) => Search(store, b, req, true));

            rest.MapSignedIn("/hotels/detail", store, (s, b, req) =>
            {
                var hotel = store.Hotel.Hotels.FirstOrDefault(x => x.Code == Str(b, "selectedID"));
                if (hotel == null)
                    return Reply(404, "Hotel tidak ditemukan");
                var error = Stay(b, out var checkin, out var checkout, out var room);
                if (error != null)
                    return Reply(400, error);
                var city = store.HotelCity(hotel.City);
                var rooms = hotel.Rooms.Where(r => store.RoomsLeft(r, checkin, checkout) > 0).Select(r => (JsonNode)new JsonObject
                {
                    ["characteristic"] = r.Characteristic,
                    ["bed"] = r.Bed,
                    ["board"] = r.Board,
                    ["price"] = r.Price,
                    ["nta"] = r.Nta,
                    ["selectedIDroom"] = r.Id,
                    ["EstimationPrice"] = r.Estimation,
                });
                return Reply(200, "OK", new JsonObject
                {
                    ["selectedID"] = hotel.Code,
                    ["checkin"] = Date(checkin),
                    ["checkout"] = Date(checkout),
                    ["des"] = hotel.City,
                    ["room"] = room,
                    ["adt"] = int.Parse(Str(b, "adt")),
                    ["chd"] = int.TryParse(Str(b, "chd"), out var chd) ? chd : 0,
                    ["countdown"] = store.HotelHoldLimit.ToString(@"mm\:ss"),
                    ["details"] = new JsonObject
                    {
                        ["data"] = new JsonObject
                        {
                            ["name"] = hotel.Name,
                            ["rating"] = hotel.Star.ToString("0.00", CultureInfo.InvariantCulture),
                            ["rooms"] = hotel.Rooms.Sum(r => r.Allotment) + " kamar",
                            ["address"] = hotel.Address,
                            ["city"] = city.Name,
                            ["country"] = store.HotelCountry(city.Country).Name,
                            ["email"] = hotel.Email,
                        },
                        ["fasilitas"] = Strings(hotel.Facilities),
                        ["rooms"] = new JsonArray(rooms.ToArray()),
                        ["policy"] = Strings(hotel.Policy),
                        ["images"] = Strings(hotel.Images),
                        ["description"] = new JsonObject(hotel.Description.Select(d => KeyValuePair.Create(d.Key, (JsonNode)d.Value))),
                        ["promo"] = "",
                    },
                });
            });

            // The body is the guest form with one bed_N (a room type of the hotel) per booked room.
            rest.MapSignedIn("/hotels/booking", store, (s, b, req) =>
            {
                var hotel = store.Hotel.Hotels.FirstOrDefault(x => x.Code == Str(b, "selected_id"));
                if (hotel == null)
                    return Reply(404, "Hotel tidak ditemukan");
                var error = Stay(b, out var checkin, out var checkout, out var room);
                if (error != null)
                    return Reply(400, error);
                if (string.IsNullOrWhiteSpace(Str(b, "name")))
                    return Reply(400, "Nama tamu harus diisi");
                var phone = Str(b, "phone_number") ?? "";
                if (phone.Count(char.IsDigit) < 8)
                    return Reply(400, "Nomor telepon tamu tidak valid");
                var rooms = Enumerable.Range(1, room).Select(i => hotel.Rooms.FirstOrDefault(r => r.Id == Str(b, "bed_" + i))).ToList();
                if (rooms.Any(r => r == null))
                    return Reply(400, "Pilih kamar untuk setiap kamar yang dipesan");
                if (rooms.GroupBy(r => r).Any(g => store.RoomsLeft(g.Key, checkin, checkout) < g.Count()))
                    return Reply(409, "Kamar sudah tidak tersedia, silahkan pilih kamar lain");
                var nights = (checkout - checkin).Days;
                var now = DateTimeOffset.Now;
                var booking = new HotelBookingRecord
                {
                    Id = 3100001 + store.HotelBookings.Count,
                    UserId = s.User.Id,
                    Hotel = hotel,
                    Checkin = checkin,
                    Checkout = checkout,
                    Adult = int.Parse(Str(b, "adt")),
                    Child = int.TryParse(Str(b, "chd"), out var chd) ? chd : 0,
                    Rooms = rooms,
                    Title = Str(b, "title") ?? "",
                    Name = Str(b, "name").Trim(),
                    Phone = phone,
                    Note = Str(b, "note") ?? "",
                    Total = rooms.Sum(r => r.Charged) * nights,
                    Nta = rooms.Sum(r => r.Nta) * nights,
                    CreatedAt = now,
                    UpdatedAt = now,
                    Expired = now + store.HotelPayLimit,
                    Status = "booking",
                };
                booking.Number = "HTL" + now.ToString("yyMMdd") + booking.Id;
                store.HotelBookings.Add(booking);
                return Reply(200, "Booking hotel berhasil", new JsonObject
                {
                    ["id"] = booking.Id.ToString(),
                    ["transaction_number"] = booking.Number,
                    ["total_fare"] = booking.Total,
                    ["countdown"] = store.HotelPayLimit.ToString(@"mm\:ss"),
                });
            });

            // The summary sends TransactionRef, the report detail transaction_id: the gateway's page for the booking.
            rest.MapSignedIn("/hotels/payments/url", store, (s, b, req) =>
            {
                var booking = Find(store, s, Str(b, "TransactionRef") ?? Str(b, "transaction_id"));
                if (booking == null)
                    return Reply(404, "Transaksi tidak ditemukan");
                if (store.HotelStatus(booking) != "booking")
                    return Reply(400, "Pesanan ini tidak menunggu pembayaran");
                var payment = store.CreatePayment(req, booking.Id.ToString(), booking.Total, "Hotel " + booking.Hotel.Name + " " + booking.Number, () =>
                {
                    booking.Status = "issued";
                    booking.UpdatedAt = DateTimeOffset.Now;
                    booking.VoucherNumber = "VHT" + booking.Id;
                });
                return Reply(200, "OK", new JsonObject { ["url"] = payment.Url });
            });

            rest.MapSignedIn("/hotels/reports", store, (s, b, req) =>
            {
                if (!TryDate(Str(b, "start_date"), out var from)
                    || !TryDate(Str(b, "end_date"), out var to))
                    return Reply(400, "Tanggal laporan tidak valid");
                var status = Str(b, "status");
                var list = store.HotelBookings
                    .Where(x => x.UserId == s.User.Id && x.CreatedAt.Date >= from && x.CreatedAt.Date <= to)
                    .Where(x => string.IsNullOrEmpty(status) || store.HotelStatus(x) == status)
                    .OrderByDescending(x => x.CreatedAt)
                    .Select(x => (JsonNode)Transaction(store, x, false)).ToArray();
                return Reply(200, list.Length == 0 ? "Tidak ada transaksi" : "OK", new JsonArray(list));
            });

            rest.MapSignedIn("/hotels/reports/detail", store, (s, b, req) =>
            {
                var booking = Find(store, s, Str(b, "transaction_id"));
                return booking == null ? Reply(404, "Transaksi tidak ditemukan")
                    : Reply(200, "OK", new JsonObject { ["transactions"] = Transaction(store, booking, true) });
            });

            // The voucher, with prices (f=1) or without (f=0), for an issued booking; the app opens it by id alone.
            root.MapGet("/hotels/receipt/{id}", (string id, HttpRequest req) =>
            {
                lock (store.Sync)
                {
                    var x = store.HotelBookings.FirstOrDefault(v => v.Id.ToString() == id);
                    if (x == null || store.HotelStatus(x) != "issued")
                        return Results.NotFound();
                    var lines = new List<string>
                    {
                        "VOUCHER HOTEL " + x.VoucherNumber,
                        "No. transaksi: " + x.Number,
                        x.Hotel.Name + ", " + x.Hotel.Address + ", " + store.HotelCity(x.Hotel.City).Name,
                        "Tamu: " + (x.Title + " " + x.Name).Trim() + " (" + x.Phone + ")",
                        "Check-in " + Date(x.Checkin) + ", check-out " + Date(x.Checkout) + ", " + (x.Checkout - x.Checkin).Days + " malam",
                        x.Adult + " dewasa, " + x.Child + " anak",
                    };
                    lines.AddRange(x.Rooms.Select((r, i) => "Kamar " + (i + 1) + ": " + r.Characteristic + " - " + r.Bed + " - " + r.Board));
                    if (req.Query["f"] == "1")
                        lines.Add("Total: " + Rupiah(x.Total));
                    return Results.File(Pdf(lines), "application/pdf", "voucher-" + x.Number + ".pdf");
                }
            });
        }

        static IResult Search(Store store, JsonObject b, HttpRequest req, bool byCountry)
        {
            var id = Str(b, "id");
            var place = byCountry ? store.HotelCountry(id) : store.HotelCity(id);
            if (place == null)
                return Reply(404, "Destinasi tidak ditemukan");
            var error = Stay(b, out var checkin, out var checkout, out var room);
            if (error != null)
                return Reply(400, error);
            var all = store.Hotel.Hotels.Where(h => byCountry ? store.HotelCity(h.City).Country == id : h.City == id).ToList();
            var q = (Str(b, "q") ?? "").Trim();
            var rows = all.Where(h => h.Name.Contains(q, StringComparison.OrdinalIgnoreCase)).Select(h =>
            {
                var free = h.Rooms.Where(r => store.RoomsLeft(r, checkin, checkout) >= room).ToList();
                return (Hotel: h, Price: (free.Count > 0 ? free : h.Rooms).Min(r => r.Charged), Available: free.Count > 0);
            });
            if (b["filter_by"] is JsonObject f)
            {
                var wanted = Str(f, "star")?.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
                if (wanted != null)
                    rows = rows.Where(r => wanted.Contains(r.Hotel.Star));
                var range = Str(f, "price")?.Split(',');
                if (range != null)
                {
                    var min = decimal.TryParse(range[0], out var mn) ? mn : 0;
                    var max = range.Length > 1 && decimal.TryParse(range[1], out var mx) && mx > 0 ? mx : decimal.MaxValue;
                    rows = rows.Where(r => r.Price >= min && r.Price <= max);
                }
            }
            switch (Str(b, "sort_by"))
            {
                case "price_asc": rows = rows.OrderBy(r => r.Price); break;
                case "price_desc": rows = rows.OrderByDescending(r => r.Price); break;
                case "star_desc": rows = rows.OrderByDescending(r => r.Hotel.Star); break;
                case "name_asc": rows = rows.OrderBy(r => r.Hotel.Name, StringComparer.OrdinalIgnoreCase); break;
            }
            var list = rows.ToList();
            var page = int.TryParse(req.Query["page"], out var p) && p > 0 ? p : 1;
            var hotels = list.Skip((page - 1) * PageSize).Take(PageSize).Select(r => (JsonNode)new JsonObject
            {
                ["code"] = r.Hotel.Code,
                ["name"] = r.Hotel.Name,
                ["rating"] = r.Hotel.Star,
                ["price"] = r.Price,
                ["address"] = r.Hotel.Address,
                ["image"] = r.Hotel.Images.FirstOrDefault(),
                ["city"] = store.HotelCity(r.Hotel.City).Name,
                ["country"] = store.HotelCountry(store.HotelCity(r.Hotel.City).Country).Name,
                ["available"] = r.Available ? 1 : 0,
            });
            var stars = all.Select(h => h.Star).Distinct().OrderByDescending(x => x)
                .Select(x => (JsonNode)new JsonObject { ["name"] = x + " Bintang", ["value"] = x });
            return Reply(200, "OK", new JsonObject
            {
                ["hotels"] = new JsonArray(hotels.ToArray()),
                ["sort"] = new JsonArray(Sorts.Select(x => (JsonNode)new JsonObject { ["name"] = x.Name, ["value"] = x.Value }).ToArray()),
                ["filter"] = new JsonArray(
                    new JsonObject { ["name"] = "Bintang", ["type"] = "checkbox", ["multiple"] = true, ["options"] = new JsonArray(stars.ToArray()), ["filter_by"] = "star" },
                    new JsonObject { ["name"] = "Harga per malam", ["type"] = "minmax", ["multiple"] = false, ["options"] = new JsonArray(), ["filter_by"] = "price", ["min"] = "", ["max"] = "" }),
                ["next"] = list.Count > page * PageSize ? (page + 1).ToString() : "",
                ["name"] = all.Count > PageSize ? 1 : 0,
            });
        }

        /// <summary>
        /// Reads checkin, checkout (yyyy-MM-dd), room and adt; the message of what is wrong, or null.
        /// </summary>
        static string Stay(JsonObject b, out DateTime checkin, out DateTime checkout, out int room)
        {
            checkout = default;
            room = 0;
            if (!TryDate(Str(b, "checkin"), out checkin)
                || !TryDate(Str(b, "checkout"), out checkout)
                || checkin < DateTime.Today || checkout <= checkin)
                return "Tanggal menginap tidak valid";
            if (!int.TryParse(Str(b, "room"), out room) || room < 1 || room > 8)
                return "Jumlah kamar 1 sampai 8";
            if (!int.TryParse(Str(b, "adt"), out var adult) || adult < room)
                return "Setiap kamar harus diisi paling sedikit satu tamu dewasa";
            return null;
        }

        static HotelBookingRecord Find(Store store, Store.Session s, string id)
        {
            return store.HotelBookings.FirstOrDefault(x => x.Id.ToString() == id && x.UserId == s.User.Id);
        }

        static JsonObject Transaction(Store store, HotelBookingRecord x, bool full)
        {
            var status = store.HotelStatus(x);
            var t = new JsonObject
            {
                ["id"] = x.Id,
                ["created_at"] = Time(x.CreatedAt),
                ["updated_at"] = Time(x.UpdatedAt),
                ["checkin"] = Date(x.Checkin),
                ["checkout"] = Date(x.Checkout),
                ["adt"] = x.Adult,
                ["chd"] = x.Child,
                ["inf"] = 0,
                ["room"] = x.Rooms.Count,
                ["total_fare"] = x.Total,
                ["nta"] = x.Nta,
                ["nra"] = x.Total - x.Nta,
                ["pr"] = 0,
                ["status"] = status,
                ["device"] = "android",
                ["hotel_name"] = x.Hotel.Name,
            };
            if (!full)
                return t;
            t["hotel_rooms"] = new JsonArray(x.Rooms.Select(r => (JsonNode)new JsonObject { ["name"] = r.Characteristic, ["bed"] = r.Bed, ["board"] = r.Board }).ToArray());
            t["hotel_guest"] = new JsonObject { ["title"] = x.Title, ["name"] = x.Name, ["type"] = "adt", ["phone"] = x.Phone };
            t["guest_note"] = string.IsNullOrEmpty(x.Note) ? null : new JsonObject { ["note"] = x.Note };
            t["expired"] = Time(x.Expired);
            t["server_time"] = Time(DateTimeOffset.Now);
            var pay = store.Payment(x.Id.ToString());
            t["payment"] = pay == null || pay.Status == "cancelled" ? null : new JsonObject
            {
                ["payment_method_id"] = "249",
                ["payment_service_id"] = "web_payment",
                ["service_id"] = "hotel",
                ["payment_code"] = pay.Id.ToString(),
                ["total_payment"] = pay.Amount,
                ["admin"] = 0,
                ["status"] = pay.Status,
                ["created_date"] = Time(pay.Created),
                ["expired_at"] = Time(x.Expired),
                ["name"] = "Pembayaran Online",
            };
            t["voucher"] = x.VoucherNumber == null ? null : new JsonObject { ["transaction_number"] = x.Number, ["res"] = "R" + x.Id, ["voucher"] = x.VoucherNumber };
            return t;
        }

        static string Date(DateTime d) => d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

        static JsonArray Strings(IEnumerable<string> items) => new JsonArray(items.Select(i => (JsonNode)i).ToArray());
    }
}
