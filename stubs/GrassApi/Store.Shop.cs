// Part of the stand-in for the app's REST backend: the product shop. Seed data data/shop.json (products, the head
// office's pickup addresses, the stockist with its stock and postage subsidies, couriers with their price per kg, the
// users' saved addresses and a few orders to the stockist); in memory the carts, the addresses saved, the courier
// fares quoted and the orders of this run with their payment and shipping.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace GrassApi
{
    public sealed class ShopProduct
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Specification { get; set; }
        /// <summary>
        /// The head office's stock.
        /// </summary>
        public long Stock { get; set; }
        public long NormalPrice { get; set; }
        public long RealPrice { get; set; }
        public long Point { get; set; }
        /// <summary>
        /// Grams.
        /// </summary>
        public long Weight { get; set; }
        public string IsKitting { get; set; }
        public List<string> Images { get; set; } = new List<string>();
    }

    public sealed class ShopOffice
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Detail { get; set; }
        public string Phone { get; set; }
        public long SubdistrictId { get; set; }
    }

    public sealed class StockistStock
    {
        public long ProductId { get; set; }
        public long Stock { get; set; }
        /// <summary>
        /// What the stockist takes off the courier fare for each item of the product it sends.
        /// </summary>
        public long PostageSubsidy { get; set; }
    }

    public sealed class ShopStockist
    {
        public long UserId { get; set; }
        public long SubdistrictId { get; set; }
        public List<StockistStock> Stock { get; set; } = new List<StockistStock>();
    }

    public sealed class CourierService
    {
        public string Service { get; set; }
        public string Description { get; set; }
        public long PerKg { get; set; }
        public string Etd { get; set; }
    }

    public sealed class ShopCourier
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public List<CourierService> Services { get; set; } = new List<CourierService>();
    }

    /// <summary>
    /// The share of the price per kg a parcel pays within a city, a province and across provinces.
    /// </summary>
    public sealed class ZonePercent
    {
        public long City { get; set; }
        public long Province { get; set; }
        public long Country { get; set; }
    }

    public sealed class ShopAddress
    {
        public long Id { get; set; }
        public long UserId { get; set; }
        public string Title { get; set; }
        public string Name { get; set; }
        public string Phone { get; set; }
        public string Detail { get; set; }
        public long SubdistrictId { get; set; }
        public string Postalcode { get; set; }
        /// <summary>
        /// 1 for the user's primary address.
        /// </summary>
        public int Flag { get; set; }
    }

    public sealed class SeedOrder
    {
        public long AddressId { get; set; }
        public long ProductId { get; set; }
        public long Quantity { get; set; }
        public int DaysAgo { get; set; }
        public bool Paid { get; set; }
        public string Courier { get; set; }
        public string Service { get; set; }
    }

    public sealed class ShopSeed
    {
        public List<ShopProduct> Products { get; set; }
        public List<ShopOffice> Offices { get; set; }
        public ShopStockist Stockist { get; set; }
        public List<ShopCourier> Couriers { get; set; }
        public ZonePercent ZonePercent { get; set; }
        /// <summary>
        /// The banks of the bank list (/static/indo_banks.json).
        /// </summary>
        public List<string> Banks { get; set; }
        public List<ShopAddress> Addresses { get; set; }
        public List<SeedOrder> Orders { get; set; }
    }

    public sealed class CartLine
    {
        public long Id { get; set; }
        public long UserId { get; set; }
        public long ProductId { get; set; }
        public long Quantity { get; set; }
    }

    /// <summary>
    /// A courier service's fare for some cart lines to a subdistrict, as offered to the user (fare_courier_id).
    /// </summary>
    public sealed class FareQuote
    {
        public long Id { get; set; }
        public long UserId { get; set; }
        public ShopCourier Courier { get; set; }
        public CourierService Service { get; set; }
        public long Destination { get; set; }
        public List<long> Carts { get; set; }
        public long Cost { get; set; }
        public long Subsidy { get; set; }
        public long Value => Math.Max(0, Cost - Subsidy);
    }

    public sealed class OrderLine
    {
        public long Id { get; set; }
        public long ProductId { get; set; }
        public long Quantity { get; set; }
        public long Price { get; set; }
    }

    public sealed class ShopOrder
    {
        public long Id { get; set; }
        public long UserId { get; set; }
        public long StockistId { get; set; }
        /// <summary>
        /// 0 when the stockist sends it from its stock, 1 when the head office does.
        /// </summary>
        public int Sender { get; set; }
        /// <summary>
        /// process-payment, order-processes, order-delivered, order-received or canceled.
        /// </summary>
        public string Status { get; set; }
        public List<OrderLine> Lines { get; set; } = new List<OrderLine>();
        public ShopOffice Pickup { get; set; }
        public ShopCourier Courier { get; set; }
        public CourierService Service { get; set; }
        public long CourierCost { get; set; }
        public string Receiver { get; set; }
        public string Phone { get; set; }
        public string Detail { get; set; }
        public long SubdistrictId { get; set; }
        public string Postalcode { get; set; }
        public bool Upgrade { get; set; }
        /// <summary>
        /// An upgrade order's member data; the order is held (not sent) while its email or phone fails the check.
        /// </summary>
        public UpgradeMember Member { get; set; }
        public string Awb { get; set; }
        public DateTimeOffset? AwbAt { get; set; }
        public DateTimeOffset CreatedAt { get; set; }
        public DateTimeOffset Expired { get; set; }
        public DateTimeOffset? PaidAt { get; set; }
        /// <summary>
        /// deposit or gateway, once paid.
        /// </summary>
        public string PaymentMethod { get; set; }
        public long Goods => Lines.Sum(l => l.Quantity * l.Price);
        public long Total => Goods + CourierCost;
    }

    public sealed class UpgradeMember
    {
        public string OldRole { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string BankName { get; set; }
        public string BankBranch { get; set; }
        public string BankNumber { get; set; }
        public string OwnerName { get; set; }
        public bool ErrorEmail { get; set; }
        public bool ErrorPhone { get; set; }
        public bool Held => ErrorEmail || ErrorPhone;

        /// <summary>
        /// Takes the email and phone, each marked wrong when it fails the check.
        /// </summary>
        internal void Take(string email, string phone)
        {
            Email = email;
            Phone = phone;
            ErrorEmail = !Wire.IsEmail(email);
            ErrorPhone = !Wire.IsPhone(phone);
        }
    }

    /// <summary>
    /// One step of a parcel's journey.
    /// </summary>
    public sealed class Manifest
    {
        public string Code { get; set; }
        public string Description { get; set; }
        public DateTimeOffset Time { get; set; }
        public string City { get; set; }
    }

    public sealed partial class Store
    {
        ShopSeed _shop;
        public List<CartLine> Carts { get; } = new List<CartLine>();
        public List<FareQuote> Fares { get; } = new List<FareQuote>();
        public List<ShopOrder> Orders { get; } = new List<ShopOrder>();
        long _nextCart = 1, _nextAddress;

        /// <summary>
        /// The seed, read on first use; the seed orders are made then, as a checkout would.
        /// </summary>
        public ShopSeed Shop
        {
            get
            {
                if (_shop == null)
                {
                    _shop = JsonSerializer.Deserialize<ShopSeed>(File.ReadAllText(Path.Combine(DataDir, "shop.json")), SeedJson);
                    _nextAddress = _shop.Addresses.Max(a => a.Id) + 1;
                    foreach (var o in _shop.Orders)
                    {
                        var a = _shop.Addresses.First(x => x.Id == o.AddressId);
                        var lines = new List<CartLine> { new CartLine { ProductId = o.ProductId, Quantity = o.Quantity } };
                        var fare = Quote(a.UserId, lines, a.SubdistrictId).First(f => f.Courier.Code == o.Courier && f.Service.Service == o.Service);
                        var order = NewOrder(a.UserId, lines, fare, null, a.Name, a.Phone, a.Detail, a.Postalcode, false, DateTimeOffset.Now.AddDays(-o.DaysAgo));
                        if (o.Paid)
                            Paid(order, "deposit", order.CreatedAt.AddMinutes(10));
                    }
                }
                return _shop;
            }
        }

        public ShopProduct Product(long id) => Shop.Products.FirstOrDefault(p => p.Id == id);

        /// <summary>
        /// The stockist record when the user is the stockist, else null.
        /// </summary>
        internal ShopStockist StockistOf(UserRecord user) => Shop.Stockist.UserId == user.Id ? Shop.Stockist : null;

        /// <summary>
        /// A subdistrict with its city and province, or nulls.
        /// </summary>
        internal (PlaceRecord Sub, PlaceRecord City, PlaceRecord Province) Place(long subdistrictId)
        {
            var sub = Locations.Subdistricts.FirstOrDefault(x => x.Id == subdistrictId);
            var city = Locations.Cities.FirstOrDefault(x => x.Id == sub?.CityId);
            return (sub, city, Locations.Provinces.FirstOrDefault(x => x.Id == city?.ProvinceId));
        }

        public List<CartLine> CartOf(long userId) => Carts.Where(c => c.UserId == userId).ToList();

        /// <summary>
        /// Sets the quantity of a product in the user's cart (0 takes it out); the refusal, or null.
        /// </summary>
        internal string SetCart(UserRecord user, long productId, long quantity)
        {
            var p = Product(productId);
            if (p == null)
                return "Produk tidak ditemukan";
            if (quantity < 0)
                return "Jumlah tidak valid";
            if (quantity > p.Stock + Shop.Stockist.Stock.Where(s => s.ProductId == p.Id).Sum(s => s.Stock))
                return p.Stock == 0 ? "Stok " + p.Name + " habis" : "Stok " + p.Name + " tidak mencukupi";
            var line = Carts.FirstOrDefault(c => c.UserId == user.Id && c.ProductId == productId);
            if (quantity == 0)
            {
                if (line != null)
                    Carts.Remove(line);
                return null;
            }
            if (line == null)
                Carts.Add(line = new CartLine { Id = _nextCart++, UserId = user.Id, ProductId = productId });
            line.Quantity = quantity;
            return null;
        }

        /// <summary>
        /// 0 when the stockist's stock covers every line, else 1 (the head office sends it).
        /// </summary>
        int SenderFor(IEnumerable<CartLine> lines)
        {
            return lines.All(l => Shop.Stockist.Stock.Any(s => s.ProductId == l.ProductId && s.Stock >= l.Quantity)) ? 0 : 1;
        }

        /// <summary>
        /// Every courier service's fare for the lines to the subdistrict: the price per kg (whole kg, at least one) times
        /// the zone's share between the sender and the destination, less the stockist's subsidy when the stockist sends.
        /// Null when the destination is unknown.
        /// </summary>
        internal List<FareQuote> Quote(long userId, List<CartLine> lines, long destination)
        {
            var to = Place(destination);
            if (to.Sub == null)
                return null;
            var sender = SenderFor(lines);
            var from = Place(sender == 0 ? Shop.Stockist.SubdistrictId : Shop.Offices[0].SubdistrictId);
            var zone = from.City.Id == to.City.Id ? Shop.ZonePercent.City
                : from.Province.Id == to.Province.Id ? Shop.ZonePercent.Province : Shop.ZonePercent.Country;
            var grams = lines.Sum(l => Product(l.ProductId).Weight * l.Quantity);
            var kg = Math.Max(1, (grams + 999) / 1000);
            var subsidy = sender == 0 ? lines.Sum(l => Shop.Stockist.Stock.First(s => s.ProductId == l.ProductId).PostageSubsidy * l.Quantity) : 0;
            var quotes = new List<FareQuote>();
            foreach (var c in Shop.Couriers)
            {
                foreach (var s in c.Services)
                {
                    var q = new FareQuote
                    {
                        Id = Fares.Count + 1,
                        UserId = userId,
                        Courier = c,
                        Service = s,
                        Destination = destination,
                        Carts = lines.Select(l => l.Id).ToList(),
                        Cost = s.PerKg * kg * zone / 100,
                        Subsidy = subsidy,
                    };
                    Fares.Add(q);
                    quotes.Add(q);
                }
            }
            return quotes;
        }

        /// <summary>
        /// An order of the lines waiting for payment (24 hours): by courier (fare) or picked up at an office; the stock
        /// of the sender is set aside.
        /// </summary>
        internal ShopOrder NewOrder(long userId, List<CartLine> lines, FareQuote fare, ShopOffice pickup, string receiver, string phone,
            string detail, string postalcode, bool upgrade, DateTimeOffset now)
        {
            var sender = pickup != null ? 1 : SenderFor(lines);
            var order = new ShopOrder
            {
                Id = 7001 + Orders.Count,
                UserId = userId,
                StockistId = Shop.Stockist.UserId,
                Sender = sender,
                Status = "process-payment",
                Pickup = pickup,
                Courier = fare?.Courier,
                Service = fare?.Service,
                CourierCost = fare?.Value ?? 0,
                Receiver = receiver,
                Phone = phone,
                Detail = pickup?.Detail ?? detail,
                SubdistrictId = pickup?.SubdistrictId ?? fare.Destination,
                Postalcode = postalcode ?? "",
                Upgrade = upgrade,
                CreatedAt = now,
                Expired = now.AddHours(24),
            };
            foreach (var l in lines)
            {
                var p = Product(l.ProductId);
                order.Lines.Add(new OrderLine { Id = order.Id * 100 + order.Lines.Count + 1, ProductId = p.Id, Quantity = l.Quantity, Price = p.RealPrice });
                TakeStock(order, p.Id, l.Quantity);
            }
            Orders.Add(order);
            return order;
        }

        void TakeStock(ShopOrder order, long productId, long quantity)
        {
            if (order.Sender == 0)
                Shop.Stockist.Stock.First(s => s.ProductId == productId).Stock -= quantity;
            else
                Product(productId).Stock -= quantity;
        }

        /// <summary>
        /// The order is paid: the sender processes it.
        /// </summary>
        internal void Paid(ShopOrder order, string method, DateTimeOffset when)
        {
            order.Status = "order-processes";
            order.PaymentMethod = method;
            order.PaidAt = when;
        }

        /// <summary>
        /// Cancels an unpaid order: its stock goes back and its open payment is cancelled.
        /// </summary>
        internal void CancelOrder(ShopOrder order)
        {
            order.Status = "canceled";
            foreach (var l in order.Lines)
                TakeStock(order, l.ProductId, -l.Quantity);
            CancelPayment(order.Id.ToString());
        }

        /// <summary>
        /// The parcel's steps since the waybill was entered, newest last, up to now: received at the sender's city,
        /// sorted, sent on to the destination's city and received there once the courier's estimate has passed.
        /// </summary>
        public List<Manifest> Manifests(ShopOrder order, DateTimeOffset now)
        {
            var list = new List<Manifest>();
            if (order.AwbAt == null)
                return list;
            var from = Place(order.Sender == 0 ? Shop.Stockist.SubdistrictId : Shop.Offices[0].SubdistrictId).City.Name.ToUpperInvariant();
            var to = Place(order.SubdistrictId).City.Name.ToUpperInvariant();
            var days = int.TryParse(order.Service.Etd.Split('-').Last(), out var d) ? d : 3;
            var t = order.AwbAt.Value;
            var steps = new (TimeSpan After, string Code, string Text, string City)[]
            {
                (TimeSpan.Zero, "MANIFESTED", "SHIPMENT RECEIVED BY " + order.Courier.Code.ToUpperInvariant() + " COUNTER OFFICE AT [" + from + "]", from),
                (TimeSpan.FromHours(3), "ON PROCESS", "PROCESSED AT SORTING CENTER [" + from + "]", from),
                (TimeSpan.FromHours(12), "ON TRANSIT", "DEPARTED FROM TRANSIT [" + from + "] TO [" + to + "]", from),
                (TimeSpan.FromDays(days), "RECEIVED AT DESTINATION", "RECEIVED AT WAREHOUSE [" + to + "]", to),
            };
            foreach (var s in steps.Where(s => t + s.After <= now))
                list.Add(new Manifest { Code = s.Code, Description = s.Text, Time = t + s.After, City = s.City });
            return list;
        }

        public List<ShopAddress> AddressesOf(long userId) => Shop.Addresses.Where(a => a.UserId == userId).ToList();

        internal ShopAddress NewAddress(long userId)
        {
            var a = new ShopAddress { Id = _nextAddress++, UserId = userId };
            Shop.Addresses.Add(a);
            return a;
        }
    }
}
