using System;
using System.Linq;
using Xunit;

namespace TordaVia.Tests
{
    public class TrainBookingTests
    {
        // A passenger's row opens the traveler form, which asks for the identity number; issuing takes the total from the
        // deposit (a balance too small gets the backend's refusal) and opens the ticket with its booking code and seat.
        [Fact]
        public void TheSummaryIssuesTheTicketFromTheDepositAndOpensIt()
        {
            Phone.SignIn("081234567890");
            var phone = Phone.Driver;
            Assert.True(phone.WaitFor("LIHAT PROMO", TimeSpan.FromSeconds(5)), phone.Screen());
            phone.Execute("back");
            phone.Execute("tap Travel");
            phone.Execute("tap Kereta Api");
            TrainTests.Until(phone, "tap CARI", "Eksekutif");
            phone.Execute("tap Eksekutif");
            phone.Execute("tap Penumpang Dewasa 1");
            phone.Execute("pick TravelerTitle Tn.");
            phone.Execute("type TravelerName Andi Pratama");
            phone.Execute("type TravelerPhone 081200000001");
            phone.Execute("type TravelerUid 3171");
            Assert.Contains("NIK berjumlah 16 digit", phone.Execute("tap SIMPAN"));
            phone.Execute("answer OK");
            phone.Execute("type TravelerUid 3171000000000001");
            Assert.Contains("Andi Pratama", phone.Execute("tap SIMPAN"));

            var user = Phone.Backend.Store.Users.Single(u => u.Username == "budisantoso");
            lock (Phone.Backend.Store.Sync)
                user.Balance = 100000;
            Assert.Contains("[alert] TERBITKAN TIKET: Saldo deposit Anda akan dipotong IDR 257.500", phone.Execute("tap TERBITKAN TIKET"));
            TrainTests.Until(phone, "answer YA", "[alert] GAGAL: Saldo deposit tidak mencukupi untuk pembayaran Rp 257.500");
            phone.Execute("answer OK");

            lock (Phone.Backend.Store.Sync)
                user.Balance = 1250000;
            phone.Execute("tap TERBITKAN TIKET");
            var pnr = "";
            var issued = TrainTests.Until(phone, "answer YA", "[alert] BERHASIL");
            lock (Phone.Backend.Store.Sync)
                pnr = Phone.Backend.Store.TrainTransactions.Single().Legs[0].Pnr;
            Assert.Contains("[alert] BERHASIL: Tiket berhasil diterbitkan. Kode booking " + pnr, issued);
            Assert.Equal(1250000 - 257500, user.Balance);
            var ticket = TrainTests.Until(phone, "answer OK", "Kursi: EKS-1-3C");
            Assert.Contains("== Detail Tiket Kereta ==", ticket);
            Assert.Contains("ANDI PRATAMA", ticket);
            Assert.Contains("Kursi: EKS-1-3C", ticket);
        }
    }
}
