using System;
using DeviceStandIn;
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

        // The stations come grouped by city; the search narrows them (or finds none) and a pick fills the origin.
        [Fact]
        public void StationsAreGroupedSearchableAndFillTheForm()
        {
            var phone = OpenTrainForm();
            var list = phone.Execute("tap Gambir");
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
    }
}
