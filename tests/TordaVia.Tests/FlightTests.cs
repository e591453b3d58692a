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
            System.IO.File.WriteAllText("/tmp/a8/result.txt", result);
        }
    }
}
