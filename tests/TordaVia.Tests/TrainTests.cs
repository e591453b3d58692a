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

            var list = phone.Execute("tap CARI");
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

            Assert.Contains("Gambir → Bandung • " + dep.ToString("ddd, dd MMM yyyy"), phone.Execute("tap CARI"));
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
            var list = phone.Execute("tap CARI");
            Assert.Contains("HABIS", list);
            Assert.Contains("[alert] KURSI HABIS: Kursi Luxury ARGO PARAHYANGAN sudah habis", phone.Execute("tap Luxury"));
            phone.Execute("answer OK");
            Assert.Contains("== Pilih Kereta Pergi ==", phone.Screen());

            phone.Execute("back");
            phone.Execute("tap Bandung");
            phone.Execute("tap Cirebon");
            Assert.Contains("TIDAK ADA JADWAL KERETA", phone.Execute("tap CARI"));

            phone.Execute("back");
            phone.Execute("tap Cirebon");
            phone.Execute("tap Gambir");
            Assert.Contains("[alert] KESALAHAN: Stasiun asal dan tujuan tidak boleh sama", phone.Execute("tap CARI"));
            Assert.Contains("Stasiun Asal", phone.Execute("answer OK"));
        }
    }
}
