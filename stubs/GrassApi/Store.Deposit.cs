// Part of the stand-in for the app's REST backend: the banks a deposit top-up is transferred to (data/deposit.json)
// and the top-up tickets of this run. Nothing confirms a transfer by itself: AcceptTopup, called by a test, accepts
// a ticket and credits its amount to the user's deposit.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace GrassApi
{
    public sealed class DepositBank
    {
        public long Id { get; set; }
        public string BankName { get; set; }
        public string Number { get; set; }
        public string OwnerName { get; set; }
        public int Status { get; set; }
        /// <summary>
        /// The bank's fee for a top-up.
        /// </summary>
        public decimal Admin { get; set; }
    }

    public sealed class DepositSettings
    {
        public int TicketLifetimeHours { get; set; } = 24;
        public List<DepositBank> Banks { get; set; } = new List<DepositBank>();
    }

    public sealed class TicketRecord
    {
        public long Id { get; set; }
        public long UserId { get; set; }
        public DepositBank Bank { get; set; }
        public decimal NominalRequest { get; set; }
        /// <summary>
        /// Added to the amount so that the transfer tells this ticket from the other open ones.
        /// </summary>
        public int UniqueCode { get; set; }
        public decimal Admin { get; set; }
        public string Note { get; set; }
        /// <summary>
        /// waiting-transfer, waiting-confirmation (proof sent), cancel or accepted.
        /// </summary>
        public string Status { get; set; }
        public DateTimeOffset CreatedAt { get; set; }
        public DateTimeOffset UpdatedAt { get; set; }
        public DateTimeOffset Expired { get; set; }
        /// <summary>
        /// The transfer proof as uploaded, with the file name it came with.
        /// </summary>
        public byte[] Proof { get; set; }
        public string ProofName { get; set; }

        /// <summary>
        /// What the deposit grows by once the ticket is accepted.
        /// </summary>
        public decimal Nominal => NominalRequest + UniqueCode;
        /// <summary>
        /// What the user transfers: the amount and the bank's fee.
        /// </summary>
        public decimal Total => Nominal + Admin;
    }

    public sealed partial class Store
    {
        public DepositSettings Deposit { get; private set; }
        public List<TicketRecord> Tickets { get; } = new List<TicketRecord>();

        internal TicketRecord OpenTicket(UserRecord user, DepositBank bank, decimal nominal, string note)
        {
            var now = DateTimeOffset.Now;
            int code;
            do
                code = RandomNumberGenerator.GetInt32(1, 1000);
            while (Tickets.Any(t => t.Status == "waiting-transfer" && t.NominalRequest + t.UniqueCode == nominal + code));
            var ticket = new TicketRecord
            {
                Id = Tickets.Count + 1,
                UserId = user.Id,
                Bank = bank,
                NominalRequest = nominal,
                UniqueCode = code,
                Admin = bank.Admin,
                Note = note ?? "",
                Status = "waiting-transfer",
                CreatedAt = now,
                UpdatedAt = now,
                Expired = now.AddHours(Deposit.TicketLifetimeHours),
            };
            Tickets.Add(ticket);
            return ticket;
        }

        /// <summary>
        /// Accepts an open ticket (as the back office does once the transfer arrived) and credits its amount; false
        /// when the ticket is unknown, canceled or already accepted.
        /// </summary>
        public bool AcceptTopup(long ticketId)
        {
            lock (Sync)
            {
                var t = Tickets.FirstOrDefault(x => x.Id == ticketId);
                if (t == null || t.Status == "cancel" || t.Status == "accepted")
                    return false;
                t.Status = "accepted";
                t.UpdatedAt = DateTimeOffset.Now;
                Credit(Users.First(u => u.Id == t.UserId), t.Nominal, $"ticket|Topup saldo {t.Bank.BankName}|{t.Id}");
                return true;
            }
        }
    }
}
