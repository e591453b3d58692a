using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace TordaVia.Tests
{
    public class FlightTests
    {
        const string Reseller = "081234567890";

        static string Tomorrow => DateTime.Now.AddDays(1).ToString("dd MMM yyyy");

        /// <summary>Signed in, the travel tab's Pesawat opens the search form.</summary>
        static void OpenSearch()
        {
            Phone.SignIn(Reseller);
            Assert.True(Phone.Driver.WaitFor("LIHAT PROMO", TimeSpan.FromSeconds(5)), Phone.Driver.Screen());
            Phone.Driver.Execute("back");
            Phone.Driver.Execute("tap Travel");
            Assert.Contains("CARI", Phone.Driver.Execute("tap Pesawat"));
        }

        static string Run(string command) => Phone.Driver.Execute(command);

        /// <summary>Signed in, CGK-DPS for one adult: the flight leaving at the time given, in its first class, to the summary.</summary>
        static string OpenSummary(string departure)
        {
            OpenSearch();
            Run("tap CARI");
            Run("tap " + departure);
            var summary = Run("tap LANJUTKAN");
            Assert.Contains("== Ringkasan Pesanan ==", summary);
            return summary;
        }

        /// <summary>Books the flight for Budi Santoso; the detail of the new transaction once it has loaded.</summary>
        static string Book(string departure)
        {
            OpenSummary(departure);
            Run("tap Penumpang Dewasa 1");
            Run("pick TravelerTitle Tn.");
            Run("type TravelerName Budi Santoso");
            Run("type TravelerPhone 081234567890");
            Run("tap SIMPAN");
            Run("tap PESAN SEKARANG");
            Run("answer Ya");
            Assert.True(Phone.Driver.WaitFor("Total Harga:", TimeSpan.FromSeconds(5)), Phone.Driver.Screen());
            return Phone.Driver.Screen();
        }

        static Xamarin.Forms.INavigation Navigation => Xamarin.Forms.Application.Current.MainPage.Navigation;

        /// <summary>Taps an airport of the form and picks the one named from the list (loaded after a second).</summary>
        static string PickAirport(string shown, string pick)
        {
            Run("tap " + shown);
            Assert.True(Phone.Driver.WaitFor(pick, TimeSpan.FromSeconds(5)), Phone.Driver.Screen());
            Run("wait 1000");
            return Run("tap " + pick);
        }

        // Origin and destination come from the stand-in's airport list, searchable; CARI lists that route's schedules
        // of the default date, cheapest first, each priced for the passengers.
        [Fact]
        public void SearchPicksAirportsAndListsTheRoutesSchedules()
        {
            OpenSearch();
            Run("tap Jakarta (CGK)");
            Assert.True(Phone.Driver.WaitFor("Kualanamu", TimeSpan.FromSeconds(5)), Phone.Driver.Screen());
            Run("wait 1000"); // the list takes searches once it is no longer busy
            var found = Run("type AirportSearch sura");
            Assert.Contains("Surabaya (SUB)", found);
            Assert.DoesNotContain("Medan", found);
            Run("tap Surabaya (SUB)");
            var form = PickAirport("Denpasar (DPS)", "Medan (KNO)");
            Assert.Contains("Surabaya (SUB)", form);
            Assert.Contains("Medan (KNO)", form);
            PickAirport("Surabaya (SUB)", "Jakarta (CGK)");
            PickAirport("Medan (KNO)", "Denpasar (DPS)");
            var result = Run("tap CARI");
            Assert.Contains("Jakarta → Denpasar", result);
            Assert.Contains("1 Dewasa", result);
            Assert.True(result.IndexOf("JT34", StringComparison.Ordinal) < result.IndexOf("QG690,QG694", StringComparison.Ordinal)
                && result.IndexOf("QG690,QG694", StringComparison.Ordinal) < result.IndexOf("GA402", StringComparison.Ordinal), result);
            Assert.Contains("980.000", result);
        }

        // The calendar sets the dates (a past date gets the app's alert), the popup sets the passengers within its
        // limits, and a round trip lists the departures, then the returns; prices follow the passengers.
        [Fact]
        public void DatesPassengersAndRoundTripReachTheSearch()
        {
            OpenSearch();
            var day = DateTime.Now.AddDays(3);
            Run("tap Tanggal Pergi");
            Assert.Contains("[alert] KESALAHAN: " + Resources.AppResource.FlightFormDateBeforeErrorMessage, Run("date Calendar " + DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd")));
            Run("answer OK");
            Assert.Contains(day.ToString("dd MMM yyyy"), Run("date Calendar " + day.ToString("yyyy-MM-dd")));
            Run("tap RoundTripSwitch");
            Run("tap Tanggal Pulang");
            Assert.Contains(day.AddDays(2).ToString("dd MMM yyyy"), Run("date Calendar " + day.AddDays(2).ToString("yyyy-MM-dd")));
            Run("tap 1 Dewasa");
            var page = Xamarin.Forms.Application.Current.MainPage.Navigation.NavigationStack.OfType<Views.Flight.FlightSearchPage>().Last();
            Xamarin.Forms.Device.InvokeOnMainThreadAsync(() =>
            {
                ((Xamarin.Forms.Stepper)page.FindByName("StepperAdult")).Value = 2;
                ((Xamarin.Forms.Stepper)page.FindByName("StepperBaby")).Value = 3;
            }).Wait();
            Assert.Equal(2, ((Xamarin.Forms.Stepper)page.FindByName("StepperBaby")).Value);
            Assert.Contains("2 Dewasa", Run("tap SELESAI"));
            var result = Run("tap CARI");
            Assert.Contains("Jakarta → Denpasar · " + day.ToString("ddd, dd MMM yyyy", System.Globalization.CultureInfo.GetCultureInfo("id-ID")), result);
            Assert.Contains("2.156.000", result);
            var returns = Run("tap 09:30 LT");
            Assert.Contains("== Pencarian Pulang ==", returns);
            Assert.Contains("Denpasar → Jakarta", returns);
            Assert.Contains("GA403", returns);
            Assert.DoesNotContain("JT34", returns);
        }

        // Sort and filters act on the list; the detail shows the legs; a route without flights gives the "no results"
        // view.
        [Fact]
        public void ResultsSortFilterDetailAndNoResults()
        {
            OpenSearch();
            var list = Run("tap CARI");
            Run("tap URUTKAN");
            Run("tap Berangkat Paling Awal");
            var sorted = Run("tap SELESAI");
            Assert.True(sorted.IndexOf("QG690", StringComparison.Ordinal) < sorted.IndexOf("GA402", StringComparison.Ordinal), sorted);
            Run("tap FILTER");
            Run("tap Garuda Indonesia");
            var filtered = Run("tap SELESAI");
            Assert.Contains("GA402", filtered);
            Assert.DoesNotContain("JT34", filtered);
            var detail = Run("tap LIHAT DETAIL");
            Assert.Contains("== Detail Penerbangan ==", detail);
            Assert.Contains("Garuda Indonesia GA402", detail);
            Run("back");
            Run("back");
            PickAirport("Denpasar (DPS)", "Makassar (UPG)");
            Assert.Contains("JADWAL TIDAK DITEMUKAN", Run("tap CARI"));
        }

        // The class selector lists each leg's classes; the price follows the pick; LANJUT checks the fare with the
        // stand-in, which refuses a class whose seats are gone.
        [Fact]
        public void ClassPickFollowsThePriceAndTheFareIsChecked()
        {
            OpenSearch();
            Run("tap CARI");
            var classes = Run("tap 07:00 LT");
            Assert.Contains("Ekonomi (M)", classes);
            Assert.Contains("Bisnis (C)", classes);
            var picked = Run("tap Bisnis (C)");
            Assert.Contains("IDR 4.250.000", picked);
            lock (Phone.Backend.Store.Sync)
                Phone.Backend.Store.Flight.Legs.Single(l => l.No == "GA402").Fares.Single(f => f.Sub == "C").Seats = 0;
            Assert.Contains("[alert] KESALAHAN: Kursi kelas C penerbangan GA402 tidak mencukupi", Run("tap LANJUTKAN"));
        }

        // The international tab lists the international airports; its search reads the international schedule
        // shape, and a ticket opens its detail.
        [Fact]
        public void InternationalSearchListsTheIntlSchedules()
        {
            OpenSearch();
            Run("tap Internasional");
            Run("wait 1000");
            var form = PickAirport("Denpasar (DPS)", "Singapura (SIN)");
            Assert.Contains("Singapura (SIN)", form);
            var result = Run("tap CARI");
            Assert.Contains("GA826", result);
            Assert.Contains("2.450.000", result);
            Assert.DoesNotContain("JT34", result);
            var detail = Run("tap 08:40 LT");
            Assert.Contains("== Detail Penerbangan ==", detail);
            Assert.Contains("GA826", detail);
            Assert.DoesNotContain("PILIH PENERBANGAN", detail);
        }

        // The summary has a row per passenger; the traveler form refuses a missing title, a name that isn't letters and an
        // adult without a phone, each with the app's message; a saved passenger (LiteDB) and a contact fill it, and the
        // saved form comes back to its row. Booking with a row left empty is refused.
        [Fact]
        public void TheTravelerFormChecksItsFieldsAndFillsTheSummary()
        {
            OpenSummary("07:00 LT");
            Assert.Contains("[alert] KESALAHAN: Lengkapi data semua penumpang terlebih dahulu", Run("tap PESAN SEKARANG"));
            Run("answer OK");
            Assert.Contains("== Data Dewasa 1 ==", Run("tap Penumpang Dewasa 1"));
            Assert.Contains("Pilih titel penumpang", Run("tap SIMPAN"));
            Run("pick TravelerTitle Tn.");
            Run("type TravelerName B4");
            Assert.Contains("Nama hanya boleh berisi huruf, minimal 2 karakter", Run("tap SIMPAN"));
            Run("type TravelerName Budi Santoso");
            Assert.Contains("Nomor telepon penumpang dewasa harus diisi", Run("tap SIMPAN"));
            Run("tap PILIH DARI DAFTAR PENUMPANG");
            var form = Run("tap Rina Wijaya");
            Assert.Contains("[Entry TravelerName: Rina Wijaya]", form);
            Assert.Contains("[Entry TravelerUid: C1234567]", form);
            Run("tap KONTAK");
            Assert.Contains("[Entry TravelerPhone: 081299990000]", Run("answer +62 812-9999-0000"));
            var summary = Run("tap SIMPAN");
            Assert.Contains("== Ringkasan Pesanan ==", summary);
            Assert.Contains("Rina Wijaya", summary);
            Assert.Contains("UBAH", summary);
        }

        // PESAN books the filled passengers through the stand-in and opens the new transaction: its status, the countdown
        // to its time limit, the itinerary with its baggage, the passenger and the price.
        [Fact]
        public void BookingOpensTheNewTransactionsDetail()
        {
            var detail = Book("07:00 LT");
            Assert.Contains("== Detail Transaksi ==", detail);
            Assert.Contains("Kode Booking: TV0001", detail);
            Assert.Contains("Status: booking", detail);
            Assert.Contains("GA402", detail);
            Assert.Contains("TANPA BAGASI", detail);
            Assert.Contains("Budi Santoso", detail);
            Assert.Contains("Total Harga: 1.650.000", detail);
            Assert.Matches(@"Sisa waktu bayar: 2:59:\d+", Run("wait 1500"));
            var tx = Phone.Backend.Store.FlightTransactions.Single();
            Assert.Equal("Budi", (string)tx.Passengers[0]["first_name"]);
            Assert.Equal("081234567890", tx.BuyerPhone);
        }

        // The payment methods of a booking: a virtual account opens the gateway's page, which stays waiting while unpaid;
        // once paid, the return address opens the paid transaction, which ISSUED issues (the deposit is not touched).
        [Fact]
        public void AVirtualAccountPaysThroughTheGatewayThenIssues()
        {
            Book("07:00 LT");
            Run("tap PILIH METODE PEMBAYARAN");
            Assert.True(Phone.Driver.WaitFor("Virtual Account", TimeSpan.FromSeconds(5)), Phone.Driver.Screen());
            Run("tap Virtual Account");
            Assert.Contains("IDR 1.604.500", Run("tap bni.png"));
            Run("tap BAYAR");
            Assert.Contains("[web] Menunggu Pembayaran", Run("answer Ya"));
            Assert.Contains("== Pembayaran ==", Run("wait 2500"));
            Assert.True(Phone.Backend.Store.MarkPaid("24001"));
            Assert.True(Phone.Driver.WaitFor("Pembayaran diterima: BNI Virtual Account", TimeSpan.FromSeconds(6)), Phone.Driver.Screen());
            Assert.DoesNotContain(Navigation.NavigationStack, p => p is Views.Help.PaymentWebPage || p is Views.Help.PaymentMethodSelector);
            Assert.Contains("[alert] ISSUED BOOKING: Lanjutkan issued booking?", Run("tap ISSUED"));
            Run("answer Ya");
            Assert.True(Phone.Driver.WaitFor("Status: issued", TimeSpan.FromSeconds(5)), Phone.Driver.Screen());
            Assert.Equal(1250000m, Phone.Backend.Store.Users[0].Balance);
        }

        // The deposit, the method checked first, pays at once: the balance gives the NTA (in the balance book as a flight
        // payment) and ISSUED takes nothing more. The page's time limit is the detail's countdown.
        [Fact]
        public void TheDepositPaysAtOnceAndIssues()
        {
            Book("09:30 LT");
            Run("tap PILIH METODE PEMBAYARAN");
            Assert.True(Phone.Driver.WaitFor("IDR 1.250.000", TimeSpan.FromSeconds(5)), Phone.Driver.Screen());
            Assert.True(Phone.Driver.WaitFor("02:59:", TimeSpan.FromSeconds(3)), Phone.Driver.Screen());
            Run("tap BAYAR");
            Run("answer Ya");
            Assert.True(Phone.Driver.WaitFor("Pembayaran diterima: Saldo Deposit", TimeSpan.FromSeconds(6)), Phone.Driver.Screen());
            var store = Phone.Backend.Store;
            Assert.Equal(1250000m - 950600m, store.Users[0].Balance);
            Assert.Equal("flight|Tiket pesawat TV0001|24001", store.Movements.Last().Description);
            Run("tap ISSUED");
            Run("answer Ya");
            Assert.True(Phone.Driver.WaitFor("Status: issued", TimeSpan.FromSeconds(5)), Phone.Driver.Screen());
            Assert.Equal(1250000m - 950600m, store.Users[0].Balance);
        }

        // LANJUTKAN PEMBAYARAN without a PIN (the server's 404) sets one first, as the app says, then opens the gateway's
        // page; once paid, the detail reloads paid.
        [Fact]
        public void ContinuingPaymentWithoutAPinSetsOneThenPays()
        {
            Book("07:00 LT");
            lock (Phone.Backend.Store.Sync)
                Phone.Backend.Store.Users[0].Pin = null;
            Assert.Contains("[alert] KESALAHAN: Anda belum mengatur PIN", Run("tap LANJUTKAN PEMBAYARAN"));
            Assert.Contains("Atur PIN", Run("answer ATUR PIN"));
            Run("type PinEntry 246810");
            Run("tap KIRIM");
            Run("type PinEntry 246810");
            var paying = Run("tap KIRIM");
            Assert.True(paying.Contains("[web] Menunggu Pembayaran") || Phone.Driver.WaitFor("[web] Menunggu Pembayaran", TimeSpan.FromSeconds(5)), paying);
            Assert.Equal("246810", Phone.Backend.Store.Users[0].Pin);
            Assert.True(Phone.Backend.Store.MarkPaid("24001"));
            Assert.True(Phone.Driver.WaitFor("Pembayaran diterima: Grass Pay", TimeSpan.FromSeconds(6)), Phone.Driver.Screen());
        }

        // Batalkan asks first, then cancels the held booking through the stand-in; the detail reloads canceled, and the
        // deposit that paid it has its money back.
        [Fact]
        public void CancelingAHeldBooking()
        {
            Book("09:30 LT");
            Run("tap PILIH METODE PEMBAYARAN");
            Assert.True(Phone.Driver.WaitFor("IDR 1.250.000", TimeSpan.FromSeconds(5)), Phone.Driver.Screen());
            Run("tap BAYAR");
            Run("answer Ya");
            Assert.True(Phone.Driver.WaitFor("Pembayaran diterima: Saldo Deposit", TimeSpan.FromSeconds(6)), Phone.Driver.Screen());
            Assert.Contains("[alert] CANCEL BOOKING: Yakin ingin membatalkan booking?", Run("tap Batalkan"));
            Assert.Contains("[alert] CANCEL BOOKING: Booking TV0001 berhasil dibatalkan", Run("answer YA"));
            Run("answer OK");
            Assert.True(Phone.Driver.WaitFor("Status: canceled", TimeSpan.FromSeconds(5)), Phone.Driver.Screen());
            Assert.Equal("canceled", Phone.Backend.Store.FlightTransactions.Single().Status);
            Assert.Equal(1250000m, Phone.Backend.Store.Users[0].Balance);
            Assert.Equal("flight|Pembatalan tiket pesawat TV0001|24001", Phone.Backend.Store.Movements.Last().Description);
        }

        // A QZ fare is booked through /airlines/booking_issued and issued at once from the deposit; the issued booking's
        // e-ticket, with its price, opens in the PDF viewer and is shared as the PDF the stand-in makes from it.
        [Fact]
        public void AnIssuedBookingSharesItsETicket()
        {
            var detail = Book("13:20 LT");
            Assert.Contains("Status: issued", detail);
            Assert.Equal(1250000m - 863300m, Phone.Backend.Store.Users[0].Balance);
            Assert.Contains("[sheet] Tampilan Harga", Run("tap E-TIKET"));
            Assert.Contains("pdf-viewer.example", Run("answer Tampilkan Harga"));
            var shared = Regex.Match(Run("tap Share"), @"\[share\] Flight e-Ticket: (\S+\.pdf)");
            Assert.True(shared.Success, Phone.Driver.Screen());
            var pdf = File.ReadAllText(shared.Groups[1].Value);
            Assert.Contains("TV0001", pdf);
            Assert.Contains("QZ7510 kelas E CGK", pdf);
            Assert.Contains("Total: ", pdf);
        }

        // Refund on an issued booking: the passengers and legs are picked, the password confirms it (a wrong one is
        // refused), the stand-in records the request, and the same passenger and leg can't be asked for twice.
        [Fact]
        public void ARefundIsAskedForPassengersAndLegsWithThePassword()
        {
            Book("09:30 LT");
            Run("tap ISSUED");
            Run("answer Ya");
            Assert.True(Phone.Driver.WaitFor("Status: issued", TimeSpan.FromSeconds(5)), Phone.Driver.Screen());
            Assert.Contains("== Refund Tiket ==", Run("tap Refund"));
            Assert.Contains("[alert] KESALAHAN: Pilih penumpang yang akan direfund", Run("tap AJUKAN REFUND"));
            Run("answer OK");
            Run("tap MR Budi Santoso");
            Run("tap Pergi: JT34");
            Run("type PasswordEntry rahasia");
            Run("tap AJUKAN REFUND");
            Assert.Contains("[alert] GAGAL: Password salah", Run("answer Ya"));
            Run("answer OK");
            Run("type PasswordEntry rahasia123");
            Run("tap AJUKAN REFUND");
            Assert.Contains("[alert] Refund Tiket: Permintaan refund nomor 5001 terkirim", Run("answer Ya"));
            Assert.Contains("== Detail Transaksi ==", Run("answer OK"));
            var refund = Phone.Backend.Store.FlightRefunds.Single();
            Assert.Equal(24001, refund.TransactionId);
            Assert.Equal(new long[] { 240011 }, refund.Passengers);
            Assert.Equal("d", refund.Legs.Single());
            Run("tap Refund");
            Run("tap MR Budi Santoso");
            Run("tap Pergi: JT34");
            Run("type PasswordEntry rahasia123");
            Run("tap AJUKAN REFUND");
            Assert.Contains("[alert] GAGAL: Penumpang sudah diajukan refund atau rebook untuk penerbangan JT34", Run("answer Ya"));
        }

        // A QZ leg can't be refunded (the detail turns it off); the rebook page starts with no passenger ticked by the
        // refund page left; a rebook of it picks a new date, whose classes of the same flight the stand-in lists, and is
        // recorded with the new fare.
        [Fact]
        public void AQzLegIsNotRefundedButRebooksToANewDate()
        {
            Book("13:20 LT");
            Assert.Contains("Penerbangan pergi tidak dapat direfund", Run("tap Refund"));
            Run("tap MR Budi Santoso");
            Run("tap Pergi: QZ7510");
            Assert.Contains("[alert] KESALAHAN: Pilih penerbangan yang akan direfund", Run("tap AJUKAN REFUND"));
            Run("answer OK");
            Run("back");
            Assert.Contains("== Rebook Tiket ==", Run("tap Rebook"));
            Run("tap Pergi: QZ7510");
            Assert.Contains("[alert] KESALAHAN: Pilih penumpang yang akan direbook", Run("tap AJUKAN REBOOK"));
            Run("answer OK");
            Run("tap MR Budi Santoso");
            var day = DateTime.Now.AddDays(4);
            Run("type PasswordEntry rahasia123");
            Assert.Contains("[alert] KESALAHAN: Pilih jadwal baru penerbangan pergi", Run("tap AJUKAN REBOOK"));
            Run("answer OK");
            Run("date PergiDate " + day.ToString("yyyy-MM-dd"));
            Assert.Contains("✓ QZ7510", Run("tap QZ7510 ·"));
            Run("tap AJUKAN REBOOK");
            Assert.Contains("[alert] Rebook Tiket: Permintaan rebook nomor 7001 terkirim", Run("answer Ya"));
            var rebook = Phone.Backend.Store.FlightRebooks.Single();
            Assert.Equal("d", rebook.Legs.Single());
            Assert.Equal("QZ7510 kelas E " + day.ToString("dd MMM yyyy") + " 13:20", rebook.Reason);
            Assert.Empty(Phone.Backend.Store.FlightRefunds);
        }
    }
}
