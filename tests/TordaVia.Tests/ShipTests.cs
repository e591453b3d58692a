using System;
using System.Linq;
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
    }
}
