// Part of the stand-in for the app's REST backend: bills (PPOB) and phone credit (pulsa). Seed data data/ppob.json
// (services, products, the customers of each service) and data/ppob_pulsa.json (operators with their prefixes,
// nominals); in memory the inquiries made and the transactions paid in this run, from the deposit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;

namespace GrassApi
{
    public sealed class PpobServiceRecord
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public string Type { get; set; }
        public int Stat { get; set; }
    }

    public sealed class PpobProductRecord
    {
        public long Id { get; set; }
        public long ServiceId { get; set; }
        /// <summary>
        /// Set on a nominal of an e-money product.
        /// </summary>
        public long? ParentId { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        /// <summary>
        /// token, bill or topup.
        /// </summary>
        public string Kind { get; set; }
        public long Nominal { get; set; }
        public long Admin { get; set; }
        public long Commission { get; set; }
        public long Fixed { get; set; }
        public decimal Rate { get; set; }
        public string Unit { get; set; }
        public int UnitsMin { get; set; }
        public int UnitsMax { get; set; }
    }

    public sealed class PpobCustomerRecord
    {
        public long ServiceId { get; set; }
        public string Number { get; set; }
        public string Name { get; set; }
        public string Tarif { get; set; }
    }

    public sealed class PulsaOperatorRecord
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public string Type { get; set; }
        public List<string> Prefixes { get; set; } = new List<string>();
    }

    public sealed class PulsaNominalRecord
    {
        public long Id { get; set; }
        public long OperatorId { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public string Type { get; set; }
        public bool Ipd { get; set; }
        public long Price { get; set; }
        public long Commission { get; set; }
        public string UrlImage { get; set; }
    }

    sealed class PpobSeed
    {
        public List<PpobServiceRecord> Services { get; set; }
        public List<PpobProductRecord> Products { get; set; }
        public List<PpobCustomerRecord> Customers { get; set; }
        public List<PulsaOperatorRecord> Operators { get; set; }
        public List<PulsaNominalRecord> Nominals { get; set; }
    }

    /// <summary>
    /// A bill asked for (or a pulsa nominal for a number), kept until it is paid once.
    /// </summary>
    public sealed class PpobInquiry
    {
        public string Id { get; set; }
        public long UserId { get; set; }
        /// <summary>
        /// 6 for pulsa, else the bill service's id.
        /// </summary>
        public long ServiceId { get; set; }
        public long ProductId { get; set; }
        public string ProductName { get; set; }
        public string ProductCode { get; set; }
        public string ParentName { get; set; }
        public string Kind { get; set; }
        public string Number { get; set; }
        public string CustomerName { get; set; }
        public string Tarif { get; set; }
        public string Period { get; set; }
        public string Usage { get; set; }
        public long Nominal { get; set; }
        public long Admin { get; set; }
        public long Commission { get; set; }
        public decimal Rate { get; set; }
        public long Price => Nominal + Admin;
        /// <summary>
        /// What the member pays from the deposit: the price less the commission.
        /// </summary>
        public long Total => Price - Commission;
        public bool Used { get; set; }
    }

    public sealed class PpobTransaction
    {
        public long Id { get; set; }
        public long UserId { get; set; }
        public PpobInquiry Inquiry { get; set; }
        public string Status { get; set; }
        public DateTimeOffset CreatedAt { get; set; }
        /// <summary>
        /// The lines of the receipt besides the amounts: customer name, period, token, serial number...
        /// </summary>
        public List<KeyValuePair<string, string>> Detail { get; set; } = new List<KeyValuePair<string, string>>();
        public string Token { get; set; }
        public string Reff { get; set; }
    }

    public sealed partial class Store
    {
        public const long PulsaServiceId = 6;

        PpobSeed _ppob;
        public List<PpobInquiry> PpobInquiries { get; } = new List<PpobInquiry>();
        public List<PpobTransaction> PpobTransactions { get; } = new List<PpobTransaction>();

        PpobSeed Ppob
        {
            get
            {
                if (_ppob == null)
                {
                    T Read<T>(string name) => JsonSerializer.Deserialize<T>(File.ReadAllText(Path.Combine(DataDir, name)), SeedJson);
                    _ppob = Read<PpobSeed>("ppob.json");
                    var pulsa = Read<PpobSeed>("ppob_pulsa.json");
                    _ppob.Operators = pulsa.Operators;
                    _ppob.Nominals = pulsa.Nominals;
                }
                return _ppob;
            }
        }

        public List<PpobServiceRecord> PpobServices => Ppob.Services;
        public List<PpobProductRecord> PpobProducts => Ppob.Products;
        public List<PulsaOperatorRecord> PulsaOperators => Ppob.Operators;
        public List<PulsaNominalRecord> PulsaNominals => Ppob.Nominals;

        internal PpobCustomerRecord PpobCustomer(long serviceId, string number)
        {
            return Ppob.Customers.FirstOrDefault(c => c.ServiceId == serviceId && c.Number == (number ?? "").Trim());
        }

        /// <summary>
        /// The operator whose longest prefix starts the number, or null.
        /// </summary>
        internal PulsaOperatorRecord OperatorOf(string number)
        {
            var n = NormalizePhone(number);
            return Ppob.Operators.SelectMany(o => o.Prefixes.Select(p => (o, p)))
                .Where(x => n.StartsWith(x.p, StringComparison.Ordinal))
                .OrderByDescending(x => x.p.Length).Select(x => x.o).FirstOrDefault();
        }

        /// <summary>
        /// The bill of a product for a customer number in the month of the day: fixed + units x rate, the units
        /// following from the number's digits and the month within the product's range.
        /// </summary>
        internal PpobInquiry NewPpobInquiry(UserRecord user, PpobServiceRecord service, PpobProductRecord product, PpobCustomerRecord customer, DateTime day)
        {
            var inquiry = NewInquiry(user, service.Id, product.Id, product.Name, product.Code, customer.Number);
            inquiry.ParentName = PpobProducts.FirstOrDefault(p => p.Id == product.ParentId)?.Name ?? service.Name;
            inquiry.Kind = product.Kind;
            inquiry.CustomerName = customer.Name;
            inquiry.Tarif = customer.Tarif;
            inquiry.Admin = product.Admin;
            inquiry.Commission = product.Commission;
            inquiry.Rate = product.Rate;
            inquiry.Nominal = product.Nominal;
            if (product.Kind == "bill")
            {
                var weight = customer.Number.Where(char.IsDigit).Select((c, i) => (c - '0') * (i + 1)).Sum() + day.Month * 7;
                var units = product.UnitsMin + weight % (product.UnitsMax - product.UnitsMin + 1);
                inquiry.Nominal = product.Fixed + (long)decimal.Round(units * product.Rate);
                inquiry.Period = day.ToString("MMM yyyy", CultureInfo.InvariantCulture).ToUpperInvariant();
                inquiry.Usage = units + " " + product.Unit;
            }
            return inquiry;
        }

        internal PpobInquiry NewPulsaInquiry(UserRecord user, PulsaNominalRecord nominal, PulsaOperatorRecord op, string number)
        {
            var inquiry = NewInquiry(user, PulsaServiceId, nominal.Id, nominal.Name, nominal.Code, NormalizePhone(number));
            inquiry.ParentName = op.Name;
            inquiry.Kind = "pulsa";
            inquiry.Nominal = nominal.Price;
            inquiry.Commission = nominal.Commission;
            return inquiry;
        }

        PpobInquiry NewInquiry(UserRecord user, long serviceId, long productId, string name, string code, string number)
        {
            var inquiry = new PpobInquiry
            {
                Id = Convert.ToHexString(RandomNumberGenerator.GetBytes(7)).ToLowerInvariant().Substring(0, 13),
                UserId = user.Id,
                ServiceId = serviceId,
                ProductId = productId,
                ProductName = name,
                ProductCode = code,
                Number = number,
            };
            PpobInquiries.Add(inquiry);
            return inquiry;
        }

        /// <summary>
        /// Pays an inquiry from the deposit: null, and nothing taken, when the balance is short. A PLN token gets its
        /// 20 digits and kWh, pulsa its serial number.
        /// </summary>
        internal PpobTransaction PayPpob(UserRecord user, PpobInquiry inquiry)
        {
            var id = 1001 + PpobTransactions.Count;
            if (!Charge(user, inquiry.Total, (inquiry.Kind == "pulsa" ? "pulsa|" : "ppob|") + inquiry.ProductName + " " + inquiry.Number + "|" + id))
                return null;
            inquiry.Used = true;
            var tx = new PpobTransaction
            {
                Id = id,
                UserId = user.Id,
                Inquiry = inquiry,
                Status = "SUCCESS",
                CreatedAt = DateTimeOffset.Now,
                Reff = Convert.ToHexString(SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(inquiry.Id + id))).Substring(0, 32),
            };
            var d = tx.Detail;
            if (inquiry.Kind == "pulsa")
            {
                d.Add(new KeyValuePair<string, string>("operator", inquiry.ParentName));
                d.Add(new KeyValuePair<string, string>("serial_number", tx.Reff.Substring(0, 16)));
            }
            else
            {
                d.Add(new KeyValuePair<string, string>("customer_name", inquiry.CustomerName));
                if (inquiry.Tarif != null)
                    d.Add(new KeyValuePair<string, string>("tarif", inquiry.Tarif));
                if (inquiry.Period != null)
                {
                    d.Add(new KeyValuePair<string, string>("period", inquiry.Period));
                    d.Add(new KeyValuePair<string, string>("pemakaian", inquiry.Usage));
                }
                d.Add(new KeyValuePair<string, string>("nominal", Wire.Rupiah(inquiry.Nominal)));
                d.Add(new KeyValuePair<string, string>("admin", Wire.Rupiah(inquiry.Admin)));
                if (inquiry.Kind == "token")
                {
                    var digits = string.Concat(SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(tx.Reff)).Take(20).Select(b => (char)('0' + b % 10)));
                    tx.Token = string.Join("-", Enumerable.Range(0, 5).Select(i => digits.Substring(i * 4, 4)));
                    d.Add(new KeyValuePair<string, string>("kwh", (inquiry.Nominal / inquiry.Rate).ToString("0.00", CultureInfo.InvariantCulture)));
                    d.Add(new KeyValuePair<string, string>("token", tx.Token));
                }
                d.Add(new KeyValuePair<string, string>("ref", tx.Reff));
            }
            PpobTransactions.Add(tx);
            return tx;
        }
    }
}
