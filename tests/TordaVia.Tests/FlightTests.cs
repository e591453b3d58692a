using System;
using System.Linq;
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
    }
}
