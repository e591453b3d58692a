using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using DeviceStandIn;
using Newtonsoft.Json;
using TordaVia.Services;
using Xunit;

namespace TordaVia.Tests
{
    public class TrainTests
    {
        const string Reseller = "081234567890";

        // Signed in as the reseller, the train search form from the Travel tab.
        static PhoneDriver OpenTrainForm()
        {
            Phone.SignIn(Reseller);
            var phone = Phone.Driver;
            Assert.True(phone.WaitFor("LIHAT PROMO", TimeSpan.FromSeconds(5)), phone.Screen());
            phone.Execute("back");
            phone.Execute("tap Travel");
            Assert.Contains("Stasiun Asal", phone.Execute("tap Kereta Api"));
            return phone;
        }

        // Runs a command and, when its screen doesn't show it yet, waits up to 10 s for what the backend's answer brings.
        internal static string Until(PhoneDriver phone, string command, string awaited)
        {
            var shown = phone.Execute(command);
            if (shown.Contains(awaited))
                return shown;
            Assert.True(phone.WaitFor(awaited, TimeSpan.FromSeconds(10)), shown + phone.Screen());
            return phone.Screen();
        }

        // The stations come grouped by city; the search narrows them (or finds none) and a pick fills the origin.
        [Fact]
        public void StationsAreGroupedSearchableAndFillTheForm()
        {
            var phone = OpenTrainForm();
            var list = Until(phone, "tap Gambir", "Kiaracondong");
            Assert.Contains("== Stasiun Asal ==", list);
            Assert.Contains("Kiaracondong", list);

            Assert.Contains("TIDAK DITEMUKAN", phone.Execute("type Searchbar xyz"));
            var found = phone.Execute("type Searchbar yog");
            Assert.Contains("Lempuyangan", found);
            Assert.DoesNotContain("Gambir", found);

            var form = phone.Execute("tap Lempuyangan");
            Assert.Contains("(LPN)", form);
            Assert.Contains("(BD)", form);
        }
    

        // Swapped stations, passengers held to the adult count (children and infants follow it down), then CARI lists
        // the fares found for that route and date with class, seats left and price.
        [Fact]
        public void TheSearchSwapsStationsKeepsPassengersInBoundsAndListsTheFares()
        {
            var phone = OpenTrainForm();
            phone.Execute("tap TukarStasiun");
            phone.Execute("tap Penumpang");
            phone.Execute("pick StepperAdult 2");
            phone.Execute("pick StepperChild 2");
            phone.Execute("pick StepperBaby 1");
            Assert.Contains("(StepperChild takes a value within 0 .. 1)", phone.Execute("pick StepperAdult 1") + phone.Execute("pick StepperChild 2"));
            Assert.Contains("1 Dewasa, 1 Anak, 1 Bayi", phone.Execute("tap SELESAI"));

            var list = Until(phone, "tap CARI", "ARGO PARAHYANGAN (21)");
            Assert.Contains("== Pilih Kereta Pergi ==", list);
            Assert.Contains("Bandung → Gambir", list);
            Assert.Contains("ARGO PARAHYANGAN (21)", list);
            Assert.Contains("Eksekutif • Subkelas A", list);
            Assert.Contains("Sisa 48", list);
            Assert.Contains("IDR 265.000", list);
        }

        // A round trip: a departure from the calendar on or after the return date moves the return to three days
        // later; the return trains (the other way, on the return date) come once the departure fare is picked.
        [Fact]
        public void ARoundTripTakesItsDatesAndPicksTheReturnTrainNext()
        {
            var phone = OpenTrainForm();
            phone.Execute("tap PulangPergi");
            phone.Execute("tap Tanggal Pergi");
            var dep = DateTime.Today.AddDays(10);
            var form = phone.Execute("date Calendar " + dep.ToString("yyyy-MM-dd"));
            Assert.Contains(dep.AddDays(3).ToString("ddd, dd MMM yyyy"), form);

            Assert.Contains("Gambir → Bandung • " + dep.ToString("ddd, dd MMM yyyy"), Until(phone, "tap CARI", "Ekonomi"));
            var back = phone.Execute("tap Ekonomi");
            Assert.Contains("== Pilih Kereta Pulang ==", back);
            Assert.Contains("Bandung → Gambir • " + dep.AddDays(3).ToString("ddd, dd MMM yyyy"), back);
            Assert.Contains("ARGO PARAHYANGAN (25)", back);
        }

        // A sold-out fare can't be picked; a route without trains shows so; the backend's refusal is shown and the form
        // comes back.
        [Fact]
        public void SoldOutFaresNoTrainsAndRefusedSearchesAreShown()
        {
            var phone = OpenTrainForm();
            var list = Until(phone, "tap CARI", "Luxury");
            Assert.Contains("HABIS", list);
            Assert.Contains("[alert] KURSI HABIS: Kursi Luxury ARGO PARAHYANGAN sudah habis", phone.Execute("tap Luxury"));
            phone.Execute("answer OK");
            Assert.Contains("== Pilih Kereta Pergi ==", phone.Screen());

            phone.Execute("back");
            phone.Execute("tap Bandung");
            phone.Execute("tap Cirebon");
            Until(phone, "tap CARI", "TIDAK ADA JADWAL KERETA");

            phone.Execute("back");
            phone.Execute("tap Cirebon");
            phone.Execute("tap Gambir");
            Until(phone, "tap CARI", "[alert] KESALAHAN: Stasiun asal dan tujuan tidak boleh sama");
            Assert.Contains("Stasiun Asal", phone.Execute("answer OK"));
        }
    

        // The summary has a row per passenger; each one but the infant starts on the first free seats, a sold seat
        // can't be taken, a tapped passenger moves to a free one; on a round trip the return seats follow. Issuing asks
        // for every passenger's data first.
        [Fact]
        public void PassengersTakeFreeSeatsOnBothLegsAndIssuingWantsTheirData()
        {
            var phone = OpenTrainForm();
            phone.Execute("tap PulangPergi");
            phone.Execute("tap Penumpang");
            phone.Execute("pick StepperAdult 2");
            phone.Execute("pick StepperBaby 1");
            phone.Execute("tap SELESAI");
            Until(phone, "tap CARI", "Eksekutif");
            Until(phone, "tap Eksekutif", "== Pilih Kereta Pulang ==");
            var summary = phone.Execute("tap Eksekutif");
            Assert.Contains("Penumpang Dewasa 2", summary);
            Assert.Contains("Penumpang Bayi 1", summary);
            Assert.Contains("IDR 1.015.000", summary);

            phone.Execute("tap PILIH KURSI");
            Assert.True(phone.WaitFor("BELAKANG", TimeSpan.FromSeconds(5)), phone.Screen());
            var seats = phone.Execute("tap 1A");
            Assert.Contains("  3C\n  Eksekutif 1\n  3D\n  Eksekutif 1\n", seats.Replace("\r", ""));
            phone.Execute("tap 3D");
            Assert.Contains("  3C\n  Eksekutif 1\n  6B\n  Eksekutif 1\n", phone.Execute("tap 6B").Replace("\r", ""));
            Assert.Contains("[Button CANCEL (disabled)]", phone.Execute("tap LANJUTKAN"));
            Assert.True(phone.WaitFor("BELAKANG", TimeSpan.FromSeconds(5)), phone.Screen());
            summary = phone.Execute("tap LANJUTKAN");
            Assert.Contains("Pergi: EKS-1-3C, EKS-1-6B", summary);
            Assert.Contains("Pulang: EKS-1-2A, EKS-1-2B", summary);

            Assert.Contains("[alert] DATA PENUMPANG: Mohon lengkapi data semua penumpang", phone.Execute("tap TERBITKAN TIKET"));
        }
    

        // A passenger's row opens the traveler form, which asks for the identity number; issuing takes the total from the
        // deposit (a balance too small gets the backend's refusal) and opens the ticket with its booking code and seat.
        [Fact]
        public void TheSummaryIssuesTheTicketFromTheDepositAndOpensIt()
        {
            var phone = OpenTrainForm();
            Until(phone, "tap CARI", "Eksekutif");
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
            Until(phone, "answer YA", "[alert] GAGAL: Saldo deposit tidak mencukupi untuk pembayaran Rp 257.500");
            phone.Execute("answer OK");

            lock (Phone.Backend.Store.Sync)
                user.Balance = 1250000;
            phone.Execute("tap TERBITKAN TIKET");
            var pnr = "";
            var issued = Until(phone, "answer YA", "[alert] BERHASIL");
            lock (Phone.Backend.Store.Sync)
                pnr = Phone.Backend.Store.TrainTransactions.Single().Legs[0].Pnr;
            Assert.Contains("[alert] BERHASIL: Tiket berhasil diterbitkan. Kode booking " + pnr, issued);
            Assert.Equal(1250000 - 257500, user.Balance);
            Assert.Matches(@"^train\|Tiket kereta ARGO PARAHYANGAN .+\|7000001$", Phone.Backend.Store.Movements.Last().Description);
            var ticket = Until(phone, "answer OK", "Kursi: EKS-1-3C");
            Assert.Contains("== Detail Tiket Kereta ==", ticket);
            Assert.Contains("ANDI PRATAMA", ticket);
            Assert.Contains("Kursi: EKS-1-3C", ticket);
        }

        // A ticket issued for the reseller (as from another device) is in the reports with its route, times, status
        // and price; a row opens it with the booking code, passengers and seats; E-TIKET shares its receipt; a range
        // without tickets shows none.
        [Fact]
        public void ReportsListTheTicketsAndOpenTheirDetailAndReceipt()
        {
            var phone = OpenTrainForm();
            var ticket = new Dictionary<string, string>
            {
                { "fare_departure_id", "20-A-" + DateTime.Today.AddDays(1).ToString("yyyyMMdd") },
                { "adt", "1" }, { "chd", "0" }, { "inf", "0" },
                { "name_0", "Andi Pratama" }, { "identity_number_0", "3171000000000001" }, { "phone_0", "081200000001" },
                { "seat_departure_0", "EKS-2-4C" },
            };
            using (var http = new HttpClient())
            {
                http.DefaultRequestHeaders.Add("Authorization", Constants.Authorization);
                var body = new StringContent(JsonConvert.SerializeObject(ticket), Encoding.UTF8, "application/json");
                Assert.True(http.PostAsync(Phone.Backend.ApiUrl + "/trains/booking_issued", body).Result.IsSuccessStatusCode);
            }

            var list = Until(phone, "tap History Pembelian", "Jakarta → Bandung");
            Assert.Contains("Jakarta → Bandung", list);
            Assert.Contains(DateTime.Today.AddDays(1).ToString("dd MMM") + " 05:10 • ", list);
            Assert.Contains("issued", list);
            Assert.Contains("IDR 257.500", list);

            var detail = Until(phone, "tap Jakarta → Bandung", "Kursi: EKS-2-4C");
            Assert.Contains("Kode Booking " + Phone.Backend.Store.TrainTransactions[0].Legs[0].Pnr, detail);
            Assert.Contains("Penumpang Dewasa 1", detail);
            Assert.Contains("ANDI PRATAMA", detail);
            Assert.Contains("Kursi: EKS-2-4C", detail);

            phone.Execute("tap E-TIKET");
            var shared = Until(phone, "tap Share", ".pdf");
            var line = shared.Substring(shared.IndexOf("[share] E-Tiket Kereta: ", StringComparison.Ordinal) + 24).Split('\n')[0].Trim();
            Assert.StartsWith("%PDF", File.ReadAllText(line));

            phone.Execute("back");
            phone.Execute("back");
            phone.Execute("date TanggalDari " + DateTime.Today.AddDays(-7).ToString("yyyy-MM-dd"));
            phone.Execute("date TanggalKe " + DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"));
            Assert.True(phone.WaitFor("TIDAK ADA DATA", TimeSpan.FromSeconds(5)), phone.Screen());
        }
    }
}
