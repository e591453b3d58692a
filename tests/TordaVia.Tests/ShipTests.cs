using System;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using LiteDB;
using TordaVia.Models.Flight;
using TordaVia.Services;
using Xunit;

namespace TordaVia.Tests
{
    public class ShipTests
    {
        const string Reseller = "081234567890";

        /// <summary>The first day at least <paramref name="from"/> days ahead on which KM.CIREMAI sails too (Mondays and Thursdays).</summary>
        static DateTime CiremaiDay(int from = 2) => Enumerable.Range(from, 7).Select(d => DateTime.Today.AddDays(d))
            .First(d => d.DayOfWeek == DayOfWeek.Monday || d.DayOfWeek == DayOfWeek.Thursday);

        /// <summary>Signs in (with the Pelni lead time of the user's config set to leadDays) and opens the Pelni search.</summary>
        static string OpenPelni(int leadDays = 1)
        {
            Phone.Start();
            Phone.Backend.Store.Users.Single(u => u.MemberPhone == Reseller).ConfigUser["pelni"]["day"] = leadDays;
            var phone = Phone.Driver;
            phone.Execute("type \"Nomor Telepon\" " + Reseller);
            phone.Execute("tap MASUK");
            Assert.True(phone.WaitFor("LIHAT PROMO", TimeSpan.FromSeconds(10)), phone.Screen());
            phone.Execute("back");
            phone.Execute("tap Travel");
            return phone.Execute("tap Pelni");
        }

        /// <summary>On the open search form: the date from the calendar, the men, women and infants from the popup.</summary>
        static string FillForm(DateTime day, int men, int women, int infants)
        {
            var phone = Phone.Driver;
            phone.Execute("tap Tanggal Pergi");
            phone.Execute("date Calendar " + day.ToString("yyyy-MM-dd"));
            phone.Execute("tap Penumpang");
            phone.Execute("pick StepperAdult " + men);
            phone.Execute("pick StepperChild " + women);
            phone.Execute("pick StepperBaby " + infants);
            return phone.Execute("tap SELESAI");
        }

        // Ports from the harbour list, swapped; the date from the calendar; 2 men, 1 woman and 1 infant: CARI lists each
        // class of the two ships sailing that day on the swapped route, with its fares.
        [Fact]
        public void TheSearchListsTheSailingsOfTheRouteAndDayWithTheirFares()
        {
            OpenPelni();
            var phone = Phone.Driver;
            Assert.Contains("BELAWAN", phone.Execute("tap Pelabuhan Asal"));
            phone.Execute("tap SURABAYA");
            phone.Execute("tap Pelabuhan Tujuan");
            var form = phone.Execute("tap TANJUNG PRIOK");
            Assert.True(form.IndexOf("SURABAYA") < form.IndexOf("TANJUNG PRIOK"), form);
            phone.Execute("tap SwitchButton");
            var day = CiremaiDay();
            Assert.Contains("3 Dewasa, 1 Bayi", FillForm(day, 2, 1, 1));

            var result = phone.Execute("tap CARI");
            Assert.Contains($"TANJUNG PRIOK → SURABAYA • {day:ddd, dd MMM yyyy} • 3 Dewasa, 1 Bayi", result);
            var rows = result.Split('\n').Select(l => l.Trim()).ToList();
            Assert.Equal(new[] { "EKO - E", "1A - A", "EKO - E", "2A - C" }, rows.Where(l => l.Contains(" - ")).ToArray());
            Assert.Equal(2, rows.Count(l => l.EndsWith("KM.DOBONSOLO")));
            Assert.Contains("IDR 235.000,00", result);
            Assert.Contains("IDR 45.600,00", result);
            Assert.Contains("16:00", result);
        }

        // The form's checks: no adult gets the app's refusal; a date inside the user's lead time (3 days here) gets the
        // INFO PELNI alert and the form keeps its date. A route without sailings shows so; a class without seats for the
        // men is refused.
        [Fact]
        public void TheSearchRefusesNoAdultOrADateInsideTheLeadTimeAndTheResultsSayWhatIsMissing()
        {
            var form = OpenPelni(3);
            var phone = Phone.Driver;
            Assert.Contains(DateTime.Today.AddDays(3).ToString("ddd, dd MMM yyyy"), form);
            Assert.Contains("[alert] PERINGATAN: Mohon isi jumlah penumpang dewasa", phone.Execute("tap CARI"));
            phone.Execute("answer OK");
            phone.Execute("tap Tanggal Pergi");
            Assert.Contains("[alert] INFO PELNI: Pembelian tiket pelni maksimal 4x24 jam (4 hari) sebelum keberangkatan.",
                phone.Execute("date Calendar " + DateTime.Today.AddDays(2).ToString("yyyy-MM-dd")));
            phone.Execute("answer OK");
            phone.Execute("back");
            Assert.Contains(DateTime.Today.AddDays(3).ToString("ddd, dd MMM yyyy"), phone.Screen());

            phone.Execute("tap Pelabuhan Tujuan");
            phone.Execute("tap BELAWAN");
            FillForm(CiremaiDay(3), 3, 0, 0);
            Assert.Contains("JADWAL TIDAK DITEMUKAN", phone.Execute("tap CARI"));
            phone.Execute("back");
            phone.Execute("tap Pelabuhan Tujuan");
            phone.Execute("tap SURABAYA");
            phone.Execute("tap CARI");
            Assert.Contains("[alert] KURSI TIDAK CUKUP: Kursi 1A - A KM.DOBONSOLO tidak cukup", phone.Execute("tap 1A - A"));
        }

        /// <summary>From the start to the summary of KM.DOBONSOLO's economy class on a day two days ahead.</summary>
        static string OpenSummary(int men, int women, int infants)
        {
            OpenPelni();
            FillForm(DateTime.Today.AddDays(2), men, women, infants);
            Phone.Driver.Execute("tap CARI");
            return Phone.Driver.Execute("tap EKO - E");
        }

        /// <summary>On the summary: opens the row, fills name and identity number (and an infant's birth date), saves.</summary>
        static string FillTraveler(string row, string name, string uid, DateTime? birthday = null)
        {
            var phone = Phone.Driver;
            phone.Execute("tap " + row);
            phone.Execute("type TravelerName " + name);
            phone.Execute("type TravelerUid " + uid);
            if (birthday != null)
                phone.Execute("date TravelerBirthday " + birthday.Value.ToString("yyyy-MM-dd"));
            return phone.Execute("tap SIMPAN");
        }

        static string Idr(decimal amount) => amount.ToString("N2", new CultureInfo("id-ID"));

        // The traveler form of a woman offers Nn. and Ny.; the saved-passenger picker fills name and identity number
        // and keeps the row's gender; the form refuses an empty name, an identity number under 5 characters and an
        // infant of 24 months or more; a saved form fills its row.
        [Fact]
        public void TheTravelerFormChecksNameIdAndInfantAgeAndTakesASavedPassenger()
        {
            using (var db = new LiteDatabase(Constants.LITEDB))
            {
                var col = db.GetCollection<FlightTraveler>("passengers", BsonAutoId.ObjectId);
                col.DeleteAll();
                col.Insert(new FlightTraveler { Id = 7, Name = "SITI AMINAH", Uid = "3171010101010002", Title = 1, Birthday = new DateTime(1990, 3, 4) });
            }
            OpenSummary(0, 1, 1);
            var phone = Phone.Driver;
            var form = phone.Execute("tap Penumpang Dewasa 1");
            Assert.Contains("== Penumpang Dewasa 1 ==", form);
            Assert.Contains("[Picker TravelerTitle: Nn.]", form);
            Assert.DoesNotContain("TravelerBirthday", form);
            Assert.Contains("[alert] KESALAHAN: Nama penumpang harus diisi", phone.Execute("tap SIMPAN"));
            phone.Execute("answer OK");
            phone.Execute("tap PILIH DARI DAFTAR PENUMPANG");
            form = phone.Execute("tap SITI AMINAH");
            Assert.Contains("[Entry TravelerName: SITI AMINAH]", form);
            Assert.Contains("[Picker TravelerTitle: Ny.]", form);
            phone.Execute("type TravelerUid 1234");
            Assert.Contains("[alert] KESALAHAN: Nomor identitas penumpang minimal 5 karakter", phone.Execute("tap SIMPAN"));
            phone.Execute("answer OK");
            phone.Execute("type TravelerUid 3171010101010002");
            var summary = phone.Execute("tap SIMPAN");
            Assert.Contains("SITI AMINAH", summary);
            Assert.Contains("Penumpang Bayi 1", summary);

            Assert.Contains("[alert] KESALAHAN: Usia bayi harus dibawah 24 bulan",
                FillTraveler("Penumpang Bayi 1", "ANDI", "3171010101010003", DateTime.Today.AddMonths(-24)));
            phone.Execute("answer OK");
            phone.Execute("date TravelerBirthday " + DateTime.Today.AddMonths(-23).ToString("yyyy-MM-dd"));
            summary = phone.Execute("tap SIMPAN");
            Assert.Contains("ANDI", summary);
            Assert.DoesNotContain("Isi Data Penumpang", summary);
        }

        // ISSUED TIKET sends the filled passengers: the booking is issued with its code, the deposit pays the price
        // less the commission (the balance book names the booking), and the report detail opens.
        [Fact]
        public void IssuingPaysFromTheDepositAndOpensTheReportDetail()
        {
            var summary = OpenSummary(1, 0, 1);
            Assert.Contains("KM.DOBONSOLO", summary);
            Assert.Contains("IDR " + Idr(235000 + 47000), summary);
            Assert.Contains("IDR " + Idr(235000 + 47000 + 7500), summary);
            FillTraveler("Penumpang Dewasa 1", "BUDI SANTOSO", "3171010101010001");
            FillTraveler("Penumpang Bayi 1", "ANDI", "3171010101010003", DateTime.Today.AddMonths(-11));
            var detail = Phone.Driver.Execute("tap ISSUED TIKET");

            var store = Phone.Backend.Store;
            var tx = store.ShipTransactions.Single();
            Assert.Equal(new[] { "Tn. BUDI SANTOSO adt 3171010101010001", "Tn. ANDI inf 3171010101010003" },
                tx.Passengers.Select(p => $"{p.Title} {p.Name} {p.Type} {p.IdentityNumber}").ToArray());
            Assert.Contains("== Detail Transaksi ==", detail);
            Assert.Contains("issued", detail);
            Assert.Contains(tx.Pnr, detail);
            Assert.Contains("Penumpang Bayi 1", detail);
            Assert.Contains("Budi Santoso - 081234567890", detail);
            var user = store.Users.Single(u => u.MemberPhone == Reseller);
            Assert.Equal(1250000 - (289500 - 4000), user.Balance);
            Assert.Equal($"pelni|KM.DOBONSOLO TANJUNG PRIOK - SURABAYA|{tx.Id}", store.Movements.Single().Description);
        }

        // Issuing refuses a summary with a passenger left to fill, and shows the stand-in's refusal when the deposit is
        // short: nothing is booked or paid.
        [Fact]
        public void IssuingRefusesMissingPassengersAndAShortDeposit()
        {
            OpenSummary(2, 0, 0);
            FillTraveler("Penumpang Dewasa 1", "BUDI SANTOSO", "3171010101010001");
            Assert.Contains("[alert] PERINGATAN: Lengkapi data semua penumpang", Phone.Driver.Execute("tap ISSUED TIKET"));
            Phone.Driver.Execute("answer OK");
            FillTraveler("Penumpang Dewasa 2", "RUDI HARTONO", "3171010101010004");
            var user = Phone.Backend.Store.Users.Single(u => u.MemberPhone == Reseller);
            user.Balance = 100000;
            Assert.Contains("[alert] KESALAHAN: Saldo deposit tidak mencukupi", Phone.Driver.Execute("tap ISSUED TIKET"));
            Assert.Empty(Phone.Backend.Store.ShipTransactions);
            Assert.Equal(100000, user.Balance);
        }

        // The search page's history lists this run's bookings, by the chosen dates too, and says when there are none; a
        // row opens the detail, whose e-receipt is the stand-in's PDF of the booking and whose share sends the ticket's
        // image with the booking code.
        [Fact]
        public async Task TheReportsListTheBookingsAndTheDetailGivesTheReceiptAndShares()
        {
            OpenSummary(1, 0, 0);
            FillTraveler("Penumpang Dewasa 1", "BUDI SANTOSO", "3171010101010001");
            Phone.Driver.Execute("tap ISSUED TIKET");
            var tx = Phone.Backend.Store.ShipTransactions.Single();
            var phone = Phone.Driver;
            for (int i = 0; i < 3; i++)
                phone.Execute("back");
            var list = phone.Execute("tap History Pembelian");
            Assert.Contains("TANJUNG PRIOK → SURABAYA", list);
            Assert.Contains("IDR " + Idr(242500), list);
            phone.Execute("date TanggalDari " + DateTime.Today.AddDays(-7).ToString("yyyy-MM-dd"));
            phone.Execute("date TanggalKe " + DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"));
            var none = phone.Execute("wait 1500");
            Assert.DoesNotContain("TANJUNG PRIOK → SURABAYA", none);
            Assert.Contains("TIDAK ADA DATA", none);
            phone.Execute("date TanggalKe " + DateTime.Today.ToString("yyyy-MM-dd"));
            var found = phone.Execute("wait 1500");
            Assert.Contains("TANJUNG PRIOK → SURABAYA", found);
            Assert.DoesNotContain("TIDAK ADA DATA", found);

            var detail = phone.Execute("tap TANJUNG PRIOK");
            Assert.Contains(tx.Pnr, detail);
            Assert.Contains("BUDI SANTOSO", detail);
            phone.Execute("tap UNDUH TIKET");
            Assert.Contains("[intent] open", phone.Execute("tap Open in..."));
            using (var http = new HttpClient())
            {
                var pdf = await http.GetStringAsync(Phone.Backend.BaseUrl + "/pelni/receipt/" + tx.Id);
                Assert.StartsWith("%PDF", pdf);
                Assert.Contains("Kode Booking: " + tx.Pnr, pdf);
                Assert.Contains("BUDI SANTOSO", pdf);
            }
            phone.Execute("back");
            phone.Execute("tap BAGIKAN");
            Assert.Contains($"[share] Kode Booking Pelni (KM.DOBONSOLO): {tx.Pnr}", phone.Execute("tap BAGIKAN"));
        }
    }
}
