// Part of the stand-in for the app's REST backend: the payment gateway. An area's route makes a payment for one of its
// records and hands the app the gateway's own page; the page answers unpaid until a test marks the payment paid, then
// sends the phone on to the return address the app watches, https://payment-return.example/?success=true&transaction_id=REF
// (success=false for a cancelled payment).
//
//   var p = store.CreatePayment(req, reference, amount, description, onPaid);  // in a route, under store.Sync
//   details.url = p.Url;                       // http://127.0.0.1:PORT/pay/ID, the gateway's page (PaymentRoutes)
//   store.Payment(reference)?.Status           // "unpaid", "paid" or "cancelled": the latest payment of the record
//   store.CancelPayment(reference);            // the open payment of the record is cancelled
//   store.MarkPaid(reference);                 // tests only: the open payment is paid, its onPaid runs
//
// A new payment for a reference cancels the one still open. Deposit payments don't come here: they take the balance
// with Store.Charge.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Http;

namespace GrassApi
{
    public sealed class PaymentRecord
    {
        public long Id { get; set; }
        /// <summary>
        /// The record paid for (a transaction, booking or order id), sent back as transaction_id.
        /// </summary>
        public string Reference { get; set; }
        public decimal Amount { get; set; }
        public string Description { get; set; }
        public string Status { get; set; }
        public string Url { get; set; }
        public DateTimeOffset Created { get; set; }
        internal Action OnPaid { get; set; }
    }

    public sealed partial class Store
    {
        public List<PaymentRecord> Payments { get; } = new List<PaymentRecord>();

        /// <summary>
        /// A new unpaid payment for the record, its Url the gateway's page at the address req came to; onPaid runs (under
        /// the lock) when it is marked paid.
        /// </summary>
        internal PaymentRecord CreatePayment(HttpRequest req, string reference, decimal amount, string description, Action onPaid = null)
        {
            lock (Sync)
            {
                CancelPayment(reference);
                var p = new PaymentRecord
                {
                    Id = Payments.Count + 1,
                    Reference = reference,
                    Amount = amount,
                    Description = description,
                    Status = "unpaid",
                    Created = DateTimeOffset.Now,
                    OnPaid = onPaid,
                };
                p.Url = $"{req.Scheme}://{req.Host}/pay/{p.Id}";
                Payments.Add(p);
                return p;
            }
        }

        /// <summary>
        /// The latest payment made for the record, or null.
        /// </summary>
        public PaymentRecord Payment(string reference)
        {
            lock (Sync)
            {
                return Payments.LastOrDefault(p => p.Reference == reference);
            }
        }

        internal void CancelPayment(string reference)
        {
            lock (Sync)
            {
                foreach (var p in Payments.Where(p => p.Reference == reference && p.Status == "unpaid"))
                    p.Status = "cancelled";
            }
        }

        /// <summary>
        /// For tests: marks the record's open payment paid; false when it has none.
        /// </summary>
        public bool MarkPaid(string reference)
        {
            lock (Sync)
            {
                var p = Payments.LastOrDefault(x => x.Reference == reference && x.Status == "unpaid");
                if (p == null)
                    return false;
                p.Status = "paid";
                p.OnPaid?.Invoke();
                return true;
            }
        }
    }
}
