// Part of the stand-in for the app's REST backend: the product shop. Products, the cart, the saved addresses, courier
// fares computed from the parcel's weight and destination, orders (from the cart, by courier or picked up at an office)
// paid with the user's PIN (status 405 asks for it, 404 when no PIN is set) from the deposit, or on the payment
// gateway's page when the deposit is short, the order's detail, an upgrade order held until its member data is
// corrected, and the stockist's side: its stock with the postage subsidy it grants, the orders it sends, the waybill
// number that starts the parcel's manifests, and cancelling an unpaid order.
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
    internal static class ShopRoutes
    {
        const string NotStockist = "Anda belum terdaftar sebagai stokis";

        public static void Map(RouteGroupBuilder rest, Store store, IEndpointRouteBuilder root)
        {
            rest.MapSignedIn("/products", store, (s, b, req) =>
                Reply(200, "Success get products", new JsonObject
                {
                    ["products"] = new JsonArray(store.Shop.Products.Select(p => (JsonNode)ProductItem(p, p.Stock)).ToArray()),
                }));

            // Body: clientid, pid, pdcode.
            rest.MapSignedIn("/products/show", store, (s, b, req) =>
            {
                var p = store.Shop.Products.FirstOrDefault(x => x.Id.ToString() == Str(b, "pid"));
                return p == null ? Reply(404, "Produk tidak ditemukan") : Reply(200, "Success show products", ProductDetail(p, p.Stock, 1));
            });

            rest.MapSignedIn("/carts", store, (s, b, req) => Reply(200, "Success get carts", CartJson(store, s.User)));

            // Body: product_id, quantity (the product's new quantity in the cart; 0 takes it out).
            rest.MapSignedIn("/carts/update", store, (s, b, req) =>
            {
                if (!long.TryParse(Str(b, "product_id"), out var pid) || !long.TryParse(Str(b, "quantity"), out var qty))
                    return Reply(400, "Produk dan jumlah harus diisi");
                var refused = store.SetCart(s.User, pid, qty);
                if (refused != null)
                    return Reply(400, refused);
                return Reply(200, "Keranjang berhasil diperbarui", new JsonObject { ["total_product"] = store.CartOf(s.User.Id).Sum(c => c.Quantity) });
            });

            // Body: carts ("1,2"), destination (subdistrict id). Each courier with its services and their fares.
            rest.MapSignedIn("/courier/cost", store, (s, b, req) =>
            {
                var lines = Lines(store, s.User, Str(b, "carts"));
                if (lines == null)
                    return Reply(400, "Keranjang belanja kosong", new JsonArray());
                var quotes = long.TryParse(Str(b, "destination"), out var dest) ? store.Quote(s.User.Id, lines, dest) : null;
                if (quotes == null)
                    return Reply(404, "Lokasi tujuan tidak ditemukan", new JsonArray());
                return Reply(200, "Success get courier cost", new JsonArray(quotes.GroupBy(q => q.Courier).Select(g => (JsonNode)new JsonObject
                {
                    ["code"] = g.Key.Code,
                    ["name"] = g.Key.Name,
                    ["costs"] = new JsonArray(g.Select(q => (JsonNode)new JsonObject
                    {
                        ["service"] = q.Service.Service,
                        ["description"] = q.Service.Description,
                        ["cost"] = new JsonArray(new JsonObject
                        {
                            ["value"] = q.Value,
                            ["etd"] = q.Service.Etd,
                            ["note"] = q.Subsidy > 0 ? "Subsidi ongkir " + Rupiah(Math.Min(q.Subsidy, q.Cost)) : "",
                            ["fare_courier_id"] = q.Id,
                        }),
                    }).ToArray()),
                }).ToArray()));
            });

            // The bank list the upgrade's bank form reads from the app's ASSETS_URL (outside /rest): bank names.
            root.MapGet("/static/indo_banks.json", () =>
            {
                lock (store.Sync)
                    return Results.Json(store.Shop.Banks);
            });

            MapAddresses(rest, store);
            MapOrders(rest, store, root);
            MapStockist(rest, store);
        }

        static void MapAddresses(RouteGroupBuilder rest, Store store)
        {
            rest.MapSignedIn("/addresses", store, (s, b, req) =>
                Reply(200, "Success get addresses", new JsonObject
                {
                    ["addresses"] = new JsonArray(store.AddressesOf(s.User.Id).Select(a => (JsonNode)AddressJson(store, a)).ToArray()),
                }));

            // Body: ClientId, Name, Phone, AddressDescription, ZipCode, Label, LocationId, PrimaryFlag (1: the primary).
            rest.MapSignedIn("/addresses/store", store, (s, b, req) => SaveAddress(store, s.User, b, null));

            // Body: Id and the fields of /addresses/store.
            rest.MapSignedIn("/addresses/update", store, (s, b, req) =>
            {
                var a = store.AddressesOf(s.User.Id).FirstOrDefault(x => x.Id.ToString() == Str(b, "Id"));
                return a == null ? Reply(404, "Alamat tidak ditemukan") : SaveAddress(store, s.User, b, a);
            });

            // Body: Id, ClientId.
            rest.MapSignedIn("/addresses/destroy", store, (s, b, req) =>
            {
                var a = store.AddressesOf(s.User.Id).FirstOrDefault(x => x.Id.ToString() == Str(b, "Id"));
                if (a == null)
                    return Reply(404, "Alamat tidak ditemukan");
                if (a.Flag == 1)
                    return Reply(400, "Alamat utama tidak dapat dihapus");
                store.Shop.Addresses.Remove(a);
                return Reply(200, "Alamat " + a.Title + " berhasil dihapus");
            });
        }

        static IResult SaveAddress(Store store, UserRecord user, JsonObject b, ShopAddress a)
        {
            string name = Str(b, "Name"), phone = Str(b, "Phone"), detail = Str(b, "AddressDescription"), zip = Str(b, "ZipCode");
            if (string.IsNullOrWhiteSpace(name) || string.IsNullOrWhiteSpace(phone) || string.IsNullOrWhiteSpace(detail))
                return Reply(400, "Nama penerima, telepon dan detail alamat harus diisi");
            if (string.IsNullOrEmpty(zip) || zip.Length < 4 || !zip.All(char.IsDigit))
                return Reply(400, "Kode pos tidak valid");
            if (!long.TryParse(Str(b, "LocationId"), out var sub) || store.Place(sub).Sub == null)
                return Reply(400, "Lokasi tidak ditemukan");
            var created = a == null;
            a = a ?? store.NewAddress(user.Id);
            a.Title = string.IsNullOrWhiteSpace(Str(b, "Label")) ? "Alamat" : Str(b, "Label");
            a.Name = name;
            a.Phone = phone;
            a.Detail = detail;
            a.Postalcode = zip;
            a.SubdistrictId = sub;
            // The first address is the primary one; PrimaryFlag 1 makes this one the primary.
            var primary = Str(b, "PrimaryFlag") == "1" || store.AddressesOf(user.Id).Count == 1;
            if (primary)
                store.AddressesOf(user.Id).ForEach(x => x.Flag = 0);
            a.Flag = primary ? 1 : 0;
            return Reply(200, created ? "Alamat berhasil ditambahkan" : "Alamat berhasil diperbarui", new JsonObject
            {
                ["addresses"] = new JsonArray(AddressJson(store, a)),
            });
        }

        static void MapOrders(RouteGroupBuilder rest, Store store, IEndpointRouteBuilder root)
        {
            // Bodies: carts with send_package_mode 1 and pickup_address_id; carts with fare_courier_id, detail_alamat,
            // receiver, phone, kodepos; or, for an upgrade (order_mode "upgrade"), carts, fare_courier_id, address,
            // receiver, phone, kodepos, email and the bank account (name_bank, nomor_account, name_account).
            rest.MapSignedIn("/orders/create", store, (s, b, req) =>
            {
                var lines = Lines(store, s.User, Str(b, "carts"));
                if (lines == null)
                    return Reply(400, "Keranjang belanja kosong");
                var upgrade = Str(b, "order_mode") == "upgrade";
                ShopOrder order;
                if (Str(b, "send_package_mode") == "1" && !upgrade)
                {
                    var office = store.Shop.Offices.FirstOrDefault(o => o.Id.ToString() == Str(b, "pickup_address_id"));
                    if (office == null)
                        return Reply(400, "Alamat pengambilan tidak ditemukan");
                    order = store.NewOrder(s.User.Id, lines, null, office, s.User.Name, s.User.MemberPhone, null, null, false, DateTimeOffset.Now);
                }
                else
                {
                    var quoted = store.Fares.FirstOrDefault(f => f.UserId == s.User.Id && f.Id.ToString() == Str(b, "fare_courier_id"));
                    if (quoted == null)
                        return Reply(400, "Kurir belum dipilih");
                    string receiver = Str(b, "receiver"), phone = Str(b, "phone"), detail = Str(b, upgrade ? "address" : "detail_alamat");
                    if (string.IsNullOrWhiteSpace(receiver) || string.IsNullOrWhiteSpace(phone) || string.IsNullOrWhiteSpace(detail))
                        return Reply(400, "Alamat pengiriman belum lengkap");
                    if (upgrade && new[] { "name_bank", "nomor_account", "name_account" }.Any(k => string.IsNullOrWhiteSpace(Str(b, k))))
                        return Reply(400, "Data rekening belum lengkap");
                    // The fare again for these lines now (the stock, and so the sender, may have changed).
                    var fare = store.Quote(s.User.Id, lines, quoted.Destination).First(f => f.Courier == quoted.Courier && f.Service == quoted.Service);
                    order = store.NewOrder(s.User.Id, lines, fare, null, receiver, phone, detail, Str(b, "kodepos"), upgrade, DateTimeOffset.Now);
                    if (upgrade)
                    {
                        order.Member = new UpgradeMember { OldRole = s.User.Role, Name = receiver, BankName = Str(b, "name_bank"),
                            BankBranch = Str(b, "bank_list"), BankNumber = Str(b, "nomor_account"), OwnerName = Str(b, "name_account") };
                        order.Member.Take(Str(b, "email"), phone);
                    }
                }
                foreach (var l in lines)
                    store.Carts.Remove(l);
                return Reply(200, "Pesanan berhasil dibuat", OrderJson(store, order));
            });

            // Body: client_id, transaction_id, mobile, pin, method ("gateway" to pay on the gateway's page). Pays the
            // order from the deposit; the address handed back sends the payment page on to the return address.
            rest.MapSignedIn("/orders/payments/url", store, (s, b, req) =>
            {
                var order = store.Orders.FirstOrDefault(o => o.UserId == s.User.Id && o.Id.ToString() == Str(b, "transaction_id"));
                if (order == null)
                    return Reply(400, "Pesanan tidak ditemukan");
                if (order.Status != "process-payment")
                    return Reply(400, "Pesanan ini tidak menunggu pembayaran");
                if (order.Expired <= DateTimeOffset.Now)
                    return Reply(400, "Batas waktu pembayaran pesanan ini sudah lewat");
                if (Str(b, "method") != "gateway")
                {
                    var refused = PayFromDeposit(store, s.User, order, Str(b, "pin"));
                    if (refused != null || order.Status != "process-payment")
                        return refused ?? Reply(200, "Pembayaran berhasil", new JsonObject { ["url"] = $"{req.Scheme}://{req.Host}/orders/paid/{order.Id}" });
                }
                // The deposit is short, or the gateway is asked for: the order is paid on the gateway's page.
                var payment = store.CreatePayment(req, order.Id.ToString(), order.Total, "Belanja produk #" + order.Id,
                    () => store.Paid(order, "gateway", DateTimeOffset.Now));
                return Reply(200, "Selesaikan pembayaran pesanan #" + order.Id, new JsonObject { ["url"] = payment.Url });
            });

            // The page a deposit payment hands over: straight on to the return address the app watches.
            root.MapGet("/orders/paid/{id}", (string id) => Results.Redirect("https://payment-return.example/?success=true&transaction_id=" + Uri.EscapeDataString(id)));

            // Body: transaction_id.
            rest.MapSignedIn("/orders/reports/detail", store, (s, b, req) =>
            {
                var order = store.Orders.FirstOrDefault(o => o.UserId == s.User.Id && o.Id.ToString() == Str(b, "transaction_id"));
                return order == null ? Reply(404, "Pesanan tidak ditemukan") : Reply(200, "Success get order", OrderJson(store, order));
            });

            // Body: transaction_id, email, phone. The corrected member data of a held upgrade order releases it.
            rest.MapSignedIn("/orders/confirmation", store, (s, b, req) =>
            {
                var order = store.Orders.FirstOrDefault(o => o.UserId == s.User.Id && o.Id.ToString() == Str(b, "transaction_id"));
                if (order?.Member == null)
                    return Reply(404, "Pesanan upgrade tidak ditemukan");
                if (!order.Member.Held)
                    return Reply(400, "Data upgrade pesanan ini sudah benar");
                order.Member.Take(Str(b, "email")?.Trim(), Str(b, "phone")?.Trim());
                if (order.Member.Held)
                    return Reply(400, order.Member.ErrorEmail ? "Email tidak valid" : "Nomor telepon tidak valid");
                return Reply(200, "Data upgrade diterima, pesanan #" + order.Id + " dilanjutkan");
            });

            // Body: transaction_id. The buyer cancels an order not paid yet.
            rest.MapSignedIn("/orders/cancel", store, (s, b, req) =>
            {
                var order = store.Orders.FirstOrDefault(o => o.UserId == s.User.Id && o.Id.ToString() == Str(b, "transaction_id"));
                if (order == null)
                    return Reply(404, "Pesanan tidak ditemukan", null, StatusCodes.Status404NotFound);
                if (order.Status != "process-payment")
                    return Reply(400, "Pesanan yang sudah dibayar tidak dapat dibatalkan", null, StatusCodes.Status400BadRequest);
                store.CancelOrder(order);
                return Reply(200, "Pesanan #" + order.Id + " dibatalkan");
            });
        }

        static void MapStockist(RouteGroupBuilder rest, Store store)
        {
            rest.MapSignedIn("/stockists/products", store, (s, b, req) =>
            {
                var st = store.StockistOf(s.User);
                if (st == null)
                    return Reply(403, NotStockist);
                return Reply(200, "Success get products", new JsonObject
                {
                    ["products"] = new JsonArray(st.Stock.Select(x => (JsonNode)ProductItem(store.Product(x.ProductId), x.Stock)).ToArray()),
                });
            });

            // Body: product_id.
            rest.MapSignedIn("/stockists/products/show", store, (s, b, req) =>
            {
                var st = store.StockistOf(s.User);
                if (st == null)
                    return Reply(403, NotStockist);
                var x = st.Stock.FirstOrDefault(p => p.ProductId.ToString() == Str(b, "product_id"));
                if (x == null)
                    return Reply(404, "Produk tidak ada di stok Anda");
                var d = ProductDetail(store.Product(x.ProductId), x.Stock, 0);
                d["postage_subsidies"] = x.PostageSubsidy.ToString("0.00", CultureInfo.InvariantCulture);
                return Reply(200, "Success show products", d);
            });

            // Body: product_id, postage_subsidies (per item, from 0 up to the product's price).
            rest.MapSignedIn("/stockists/products/postage_subsidies", store, (s, b, req) =>
            {
                var st = store.StockistOf(s.User);
                if (st == null)
                    return Reply(403, NotStockist);
                var x = st.Stock.FirstOrDefault(p => p.ProductId.ToString() == Str(b, "product_id"));
                if (x == null)
                    return Reply(404, "Produk tidak ada di stok Anda");
                var p = store.Product(x.ProductId);
                if (!long.TryParse(Str(b, "postage_subsidies"), out var subsidy) || subsidy < 0 || subsidy > p.RealPrice)
                    return Reply(400, "Subsidi ongkir harus antara 0 dan " + Rupiah(p.RealPrice));
                x.PostageSubsidy = subsidy;
                return Reply(200, "Subsidi ongkir " + p.Name + " disimpan: " + Rupiah(subsidy) + " per barang", new JsonObject
                {
                    ["products"] = new JsonArray(ProductItem(p, x.Stock)),
                });
            });

            // Body: nothing, or d1 and d2 (yyyy-MM-dd, both inclusive) for the orders made in that period.
            rest.MapSignedIn("/stockists/orders", store, (s, b, req) =>
            {
                if (store.StockistOf(s.User) == null)
                    return Reply(403, NotStockist, new JsonArray());
                var list = store.Orders.Where(o => o.StockistId == s.User.Id);
                if (Str(b, "d1") != null || Str(b, "d2") != null)
                {
                    if (!TryDate(Str(b, "d1"), out var d1)
                        || !TryDate(Str(b, "d2"), out var d2))
                        return Reply(400, "Format tanggal tidak valid", new JsonArray());
                    list = list.Where(o => o.CreatedAt.Date >= d1 && o.CreatedAt.Date <= d2);
                }
                return Reply(200, "Success get orders", new JsonArray(list.OrderByDescending(o => o.CreatedAt).Select(o => (JsonNode)OrderRow(o)).ToArray()));
            });

            // Body: trxId.
            rest.MapSignedIn("/stockists/orders/detail", store, (s, b, req) =>
            {
                var o = StockistOrder(store, s.User, Str(b, "trxId"), out var refused);
                return o == null ? refused : Reply(200, "Success get order", OrderJson(store, o));
            });

            // Body: trxId, awb. The stockist sends a paid order it processes: the waybill starts the parcel's journey.
            rest.MapSignedIn("/stockists/orders/send", store, (s, b, req) =>
            {
                var o = StockistOrder(store, s.User, Str(b, "trxId"), out var refused);
                if (o == null)
                    return refused;
                if (o.Status != "order-processes" || o.Sender != 0)
                    return Reply(400, "Nomor resi hanya dapat diinput untuk pesanan yang Anda proses");
                if (o.Member?.Held == true)
                    return Reply(400, "Pesanan #" + o.Id + " ditahan sampai data upgrade pembeli diperbaiki");
                var awb = (Str(b, "awb") ?? "").Trim().ToUpperInvariant();
                if (awb.Length < 8 || !awb.All(char.IsLetterOrDigit))
                    return Reply(400, "Nomor resi tidak valid");
                if (store.Orders.Any(x => x.Awb == awb))
                    return Reply(400, "Nomor resi " + awb + " sudah dipakai pesanan lain");
                o.Awb = awb;
                o.AwbAt = DateTimeOffset.Now;
                o.Status = "order-delivered";
                return Reply(200, "Nomor resi " + awb + " tersimpan, pesanan #" + o.Id + " dikirim", OrderJson(store, o));
            });

            // Body: orderId. Only an unpaid order the stockist sends.
            rest.MapSignedIn("/stockists/orders/cancel", store, (s, b, req) =>
            {
                var o = StockistOrder(store, s.User, Str(b, "orderId"), out var refused);
                if (o == null)
                    return refused;
                if (o.Status != "process-payment" || o.Sender != 0)
                    return Reply(400, "Hanya pesanan yang belum dibayar yang dapat dibatalkan");
                store.CancelOrder(o);
                return Reply(200, "Pesanan #" + o.Id + " dibatalkan", OrderJson(store, o));
            });
        }

        /// <summary>
        /// Pays the order from the deposit with the user's PIN: the refusal, or null (the order paid, or left unpaid
        /// when the deposit is short).
        /// </summary>
        static IResult PayFromDeposit(Store store, UserRecord user, ShopOrder order, string pin)
        {
            if (user.Pin == null)
                return Reply(404, "Anda belum mengatur PIN");
            if (string.IsNullOrEmpty(pin))
                return Reply(405, "Masukkan PIN untuk melanjutkan pembayaran");
            if (pin != user.Pin)
                return Reply(405, "PIN yang Anda masukkan salah");
            if (store.Charge(user, order.Total, "order|Belanja produk #" + order.Id + "|" + order.Id))
                store.Paid(order, "deposit", DateTimeOffset.Now);
            return null;
        }

        static ShopOrder StockistOrder(Store store, UserRecord user, string id, out IResult refused)
        {
            refused = null;
            if (store.StockistOf(user) == null)
                refused = Reply(403, NotStockist);
            var o = store.Orders.FirstOrDefault(x => x.StockistId == user.Id && x.Id.ToString() == id);
            if (refused == null && o == null)
                refused = Reply(404, "Pesanan tidak ditemukan");
            return refused == null ? o : null;
        }

        /// <summary>
        /// The user's cart lines of the ids given ("1,2,5"), or null when there are none or one isn't in the cart.
        /// </summary>
        static List<CartLine> Lines(Store store, UserRecord user, string ids)
        {
            var cart = store.CartOf(user.Id);
            var wanted = (ids ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            var lines = wanted.Select(id => cart.FirstOrDefault(c => c.Id.ToString() == id)).ToList();
            return lines.Count == 0 || lines.Any(l => l == null) ? null : lines;
        }

        static JsonObject ProductItem(ShopProduct p, long stock)
        {
            return new JsonObject
            {
                ["id"] = p.Id,
                ["name"] = p.Name,
                ["stock"] = stock,
                ["is_kitting"] = p.IsKitting,
                ["normal_price"] = Price(p.NormalPrice),
                ["real_price"] = Price(p.RealPrice),
                ["url_image"] = p.Images.FirstOrDefault() ?? "",
            };
        }

        static JsonObject ProductDetail(ShopProduct p, long stock, int sender)
        {
            return new JsonObject
            {
                ["id"] = p.Id,
                ["name"] = p.Name,
                ["description"] = p.Description,
                ["specification"] = p.Specification,
                ["stock"] = stock,
                ["normal_price"] = Price(p.NormalPrice),
                ["real_price"] = Price(p.RealPrice),
                ["point"] = p.Point,
                ["weight"] = p.Weight,
                ["is_kitting"] = p.IsKitting,
                ["term"] = null,
                ["open"] = 1,
                ["sender"] = sender,
                ["tipe_transaksi"] = 0,
                ["fsb_limit"] = 0,
                ["expired_at"] = DateTimeOffset.Now.AddDays(30).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                ["url_image"] = new JsonArray(p.Images.Select(i => (JsonNode)i).ToArray()),
                ["reviews"] = null,
                ["feedbacks"] = null,
            };
        }

        static string Price(long v) => v.ToString("0.00", CultureInfo.InvariantCulture);

        static JsonObject CartJson(Store store, UserRecord user)
        {
            var cart = store.CartOf(user.Id);
            return new JsonObject
            {
                ["carts"] = new JsonArray(cart.Select(c =>
                {
                    var p = store.Product(c.ProductId);
                    var d = ProductDetail(p, p.Stock, 1);
                    d["photo_path"] = new JsonObject { ["thumb_url"] = p.Images.FirstOrDefault(), ["photo_url"] = p.Images.FirstOrDefault() };
                    return (JsonNode)new JsonObject { ["id"] = c.Id, ["product_id"] = c.ProductId, ["quantity"] = c.Quantity, ["product_detail"] = d };
                }).ToArray()),
                ["amount"] = cart.Sum(c => c.Quantity * store.Product(c.ProductId).RealPrice),
                ["add_on"] = new JsonArray(),
                ["member"] = new JsonArray(),
                ["register"] = 0,
                ["pickupable"] = new JsonObject
                {
                    ["status"] = 1,
                    ["address"] = new JsonArray(store.Shop.Offices.Select(o => (JsonNode)new JsonObject
                    {
                        ["id"] = o.Id,
                        ["name"] = o.Name,
                        ["detail"] = o.Detail,
                        ["phone"] = o.Phone,
                        ["subdistrict_id"] = o.SubdistrictId,
                        ["cost"] = 0,
                    }).ToArray()),
                },
            };
        }

        static JsonObject AddressJson(Store store, ShopAddress a)
        {
            var place = store.Place(a.SubdistrictId);
            return new JsonObject
            {
                ["id"] = a.Id.ToString(),
                ["title"] = a.Title,
                ["name"] = a.Name,
                ["phone"] = a.Phone,
                ["detail"] = a.Detail,
                ["subdistrict_id"] = a.SubdistrictId.ToString(),
                ["postalcode"] = a.Postalcode,
                ["flag"] = a.Flag,
                ["address"] = new JsonObject
                {
                    ["subdistrict_id"] = a.SubdistrictId.ToString(),
                    ["subdistrict"] = place.Sub?.Name,
                    ["city_id"] = place.City?.Id.ToString(),
                    ["city"] = place.City?.Name,
                    ["province_id"] = place.Province?.Id.ToString(),
                    ["province"] = place.Province?.Name,
                },
                ["lat"] = null,
                ["lng"] = null,
            };
        }

        static string StatusText(string status)
        {
            switch (status)
            {
                case "process-payment": return "Menunggu Pembayaran";
                case "order-processes": return "Pesanan Diproses";
                case "order-delivered": return "Pesanan Dikirim";
                case "order-received": return "Pesanan Diterima";
                default: return "Pesanan Dibatalkan";
            }
        }

        static JsonObject OrderRow(ShopOrder o)
        {
            return new JsonObject
            {
                ["id"] = o.Id,
                ["status"] = o.Status,
                ["status_text"] = StatusText(o.Status),
                ["payment_method"] = o.PaymentMethod,
                ["payment_date"] = Time(o.PaidAt ?? o.CreatedAt),
                ["admin_note"] = null,
                ["total_payment"] = o.Total,
                ["time_confirmation"] = null,
                ["created_at"] = Time(o.CreatedAt),
                ["awb"] = o.Awb,
                ["sender"] = o.Sender,
                ["open"] = 1,
                ["tipe_transaksi"] = 0,
                ["fsb_limit"] = 0,
            };
        }

        static JsonObject OrderJson(Store store, ShopOrder o)
        {
            var place = store.Place(o.SubdistrictId);
            var json = OrderRow(o);
            json["address"] = new JsonObject
            {
                ["name"] = o.Pickup?.Name ?? o.Receiver,
                ["detail"] = o.Detail,
                ["subdistrict_id"] = o.SubdistrictId.ToString(),
                ["postalcode"] = o.Postalcode,
                ["subdistrict"] = place.Sub?.Name,
                ["city"] = place.City?.Name,
                ["province"] = place.Province?.Name,
                ["phone"] = o.Pickup?.Phone ?? o.Phone,
            };
            json["courier"] = o.Courier == null ? null : new JsonObject { ["courier"] = o.Courier.Code.ToUpperInvariant(), ["service"] = o.Service.Service };
            json["is_pickup"] = o.Pickup != null ? 1 : 0;
            json["member"] = o.Member == null ? null : new JsonObject
            {
                ["old_role"] = o.Member.OldRole,
                ["name"] = o.Member.Name,
                ["phone_number"] = o.Member.Phone,
                ["email"] = o.Member.Email,
                ["bank_name"] = o.Member.BankName,
                ["bank_branch"] = o.Member.BankBranch,
                ["bank_number"] = o.Member.BankNumber,
                ["owner_name"] = o.Member.OwnerName,
                ["error_phone"] = o.Member.ErrorPhone ? 1 : 0,
                ["error_email"] = o.Member.ErrorEmail ? 1 : 0,
            };
            json["expired"] = o.Expired.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            json["server_time"] = Time(DateTimeOffset.Now);
            json["details"] = new JsonArray(o.Lines.Select((l, i) =>
            {
                var p = store.Product(l.ProductId);
                var d = ProductDetail(p, p.Stock, o.Sender);
                d["photo_path"] = new JsonObject { ["thumb_url"] = p.Images.FirstOrDefault(), ["photo_url"] = p.Images.FirstOrDefault() };
                d["expired"] = d["expired_at"].GetValue<string>();
                return (JsonNode)new JsonObject
                {
                    ["id"] = l.Id,
                    ["quantity"] = l.Quantity,
                    ["price"] = l.Price,
                    ["courier_id"] = o.Courier?.Code ?? "AMBIL DI",
                    ["courier_service_id"] = o.Service?.Service ?? "KANTOR",
                    ["courier_cost"] = i == 0 ? o.CourierCost : 0,
                    ["awb"] = o.Awb,
                    ["last_status"] = o.Status,
                    ["total_price"] = (l.Quantity * l.Price).ToString(CultureInfo.InvariantCulture),
                    ["note_buyer"] = "",
                    ["claim_receive_merchant"] = 0,
                    ["claim_receive_buyyer"] = 0,
                    ["time_confirmation"] = null,
                    ["created_at"] = Time(o.CreatedAt),
                    ["updated_at"] = Time(o.CreatedAt),
                    ["product_detail"] = d,
                };
            }).ToArray());
            json["tracking"] = o.AwbAt == null ? null : Tracking(store, o, place.City?.Name);
            json["payment"] = new JsonObject
            {
                ["payment_method_id"] = o.PaymentMethod ?? "",
                ["payment_service_id"] = o.PaymentMethod ?? "",
                ["service_id"] = "product",
                ["payment_code"] = o.Id.ToString(),
                ["total_payment"] = o.Total,
                ["admin"] = 0,
                ["commission"] = 0,
                ["status"] = o.PaidAt == null ? "unpaid" : "paid",
                ["created_date"] = Time(o.CreatedAt),
                ["payment_date"] = o.PaidAt == null ? null : Time(o.PaidAt.Value),
                ["expired_at"] = Time(o.Expired),
                ["name"] = o.PaymentMethod == "deposit" ? "Saldo Deposit" : o.PaymentMethod == null ? "Belum dibayar" : "Pembayaran Online",
                ["bank"] = null,
            };
            return json;
        }

        static JsonObject Tracking(Store store, ShopOrder o, string city)
        {
            var manifests = store.Manifests(o, DateTimeOffset.Now);
            return new JsonObject
            {
                ["courier_code"] = o.Courier.Code,
                ["courier_id"] = o.Courier.Code,
                ["courier_service_id"] = o.Service.Service,
                ["waybill_number"] = o.Awb,
                ["waybill_date"] = o.AwbAt.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                ["waybill_time"] = o.AwbAt.Value.ToString("HH:mm", CultureInfo.InvariantCulture),
                ["weight"] = o.Lines.Sum(l => store.Product(l.ProductId).Weight * l.Quantity),
                ["receiver_name"] = o.Receiver,
                ["receiver_address"] = o.Detail,
                ["receiver_city"] = city,
                ["status"] = manifests.Last().Code,
                ["pod_receiver"] = null,
                ["pod_date"] = null,
                ["pod_time"] = null,
                ["manifests"] = new JsonArray(manifests.Select(m => (JsonNode)new JsonObject
                {
                    ["code"] = m.Code,
                    ["description"] = m.Description,
                    ["date"] = m.Time.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                    ["time"] = m.Time.ToString("HH:mm", CultureInfo.InvariantCulture),
                    ["city_name"] = m.City,
                }).ToArray()),
            };
        }
    }
}
