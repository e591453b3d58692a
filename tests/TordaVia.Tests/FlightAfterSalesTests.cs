using System;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using TordaVia.Models.APIModels.Flight;
using TordaVia.Views.Help;
using Xamarin.Forms;
using Xunit;

namespace TordaVia.Tests
{
    public class FlightAfterSalesTests
    {
        const string Reseller = "081234567890";

        static string Run(string command) => Phone.Driver.Execute(command);

        /// <summary>Signed in, with the dashboard's campaign popup closed.</summary>
        static void Home()
        {
            Phone.SignIn(Reseller);
            Assert.True(Phone.Driver.WaitFor("LIHAT PROMO", TimeSpan.FromSeconds(5)), Phone.Driver.Screen());
            Run("back");
        }

        static JsonObject Saved(string name) => Phone.Backend.Store.Flight.Passengers.FirstOrDefault(p => (string)p["name"] == name);

        static string OpenSavedTravelers()
        {
            Home();
            Run("tap Open Menu");
            Run("tap Data Penumpang");
            Assert.True(Phone.Driver.WaitFor("Rina Wijaya", TimeSpan.FromSeconds(5)), Phone.Driver.Screen());
            return Run("wait 500");
        }

        // Travel -> "Web Checkin" lists the airlines; a row opens its check-in page, "Bantuan" its help page.
        [Fact]
        public void WebCheckinOpensTheAirlinesLinks()
        {
            Home();
            Run("tap Travel");
            var list = Run("tap Web Checkin");
            Assert.Contains("Checkin Tiket Garuda Indonesia", list);
            Assert.Contains("Checkin Tiket AirAsia", list);
            Assert.Contains("[link] https://www.citilink.example/web-checkin", Run("tap Citilink"));
            Assert.Contains("[link] https://www.garuda-indonesia.example/bantuan/check-in", Run("tap Bantuan"));
        }

        // Side menu "Data Penumpang" lists the saved travelers; a row edits one (/passengers/store), "Tambah" adds one,
        // the trash deletes one (/passengers/destroy); the list reloads after each.
        [Fact]
        public void SavedTravelersAreEditedAddedAndDeleted()
        {
            Assert.Contains("081311112222", OpenSavedTravelers());
            var form = Run("tap Andi Wijaya");
            Assert.Contains("[Entry 3171011204880001]", form);
            Run("type ContactFullnameEntry Andi Pratama");
            Run("type InputNumSim 123456789012");
            Run("tap SIMPAN");
            Assert.True(Phone.Driver.WaitFor("Andi Pratama", TimeSpan.FromSeconds(3)), Phone.Driver.Screen());
            var andi = Saved("Andi Pratama");
            Assert.Equal(new[] { "ktp:3171011204880001", "sim:123456789012" },
                ((JsonArray)andi["details"]).Select(d => (string)d["type"] + ":" + (string)d["number"]));

            Run("tap Tambah");
            Run("pick Titel Ny.");
            Run("type ContactFullnameEntry Sari Dewi");
            Run("type Nophone 081299998888");
            Run("type InputNumPass X1234567");
            Run("tap SIMPAN");
            Assert.True(Phone.Driver.WaitFor("081299998888", TimeSpan.FromSeconds(3)), Phone.Driver.Screen());
            Assert.Equal("MRS", (string)Saved("Sari Dewi")["title"]);
            Assert.Equal("X1234567", (string)Saved("Sari Dewi")["details"][0]["number"]);

            Run("tap Rina Wijaya");
            Assert.Contains("[alert] HAPUS DATA: Hapus data penumpang Rina Wijaya?", Run("tap ic_trash.png"));
            Run("answer Ya");
            Assert.True(Phone.Driver.WaitFor("== Data Penumpang ==", TimeSpan.FromSeconds(3)), Phone.Driver.Screen());
            Assert.DoesNotContain("Rina Wijaya", Run("wait 500"));
            Assert.Null(Saved("Rina Wijaya"));
        }

        // The form's checks (title, name of letters, phone, a 16-digit KTP) each stop the save with their message; a
        // traveler already gone from the server is refused with the server's message.
        [Fact]
        public void TheTravelerFormRefusesWhatItChecks()
        {
            OpenSavedTravelers();
            Run("tap Tambah");
            Assert.Contains("[alert] KESALAHAN: Pilih titel penumpang", Run("tap SIMPAN"));
            Run("answer OK");
            Run("pick Titel Tn.");
            Run("type ContactFullnameEntry Budi 2");
            Assert.Contains("[alert] KESALAHAN: Nama hanya boleh berisi huruf, minimal 2 karakter", Run("tap SIMPAN"));
            Run("answer OK");
            Run("type ContactFullnameEntry Budi Raharjo");
            Assert.Contains("[alert] KESALAHAN: Nomor telepon harus diisi", Run("tap SIMPAN"));
            Run("answer OK");
            Run("type Nophone 081288887777");
            Run("type \"Nomor KTP\" 12345");
            Assert.Contains("[alert] KESALAHAN: Nomor KTP harus 16 digit angka", Run("tap SIMPAN"));
            Run("answer OK");
            Assert.Null(Saved("Budi Raharjo"));
            Run("back");

            Run("tap Rina Wijaya");
            Phone.Backend.Store.Flight.Passengers.Remove(Saved("Rina Wijaya"));
            Run("tap ic_trash.png");
            Assert.Contains("[alert] KESALAHAN: Data penumpang tidak ditemukan", Run("answer Ya"));
        }

        // As a picker (TravelerManagerPage._ts set, the page shown modally, as a caller would), a row gives that
        // traveler and closes the page; "Tambah" gives none.
        [Fact]
        public void TheTravelerListAsAPickerGivesTheTappedTraveler()
        {
            Home();
            Task<MyTraveler> Pick()
            {
                return Device.InvokeOnMainThreadAsync(async () =>
                {
                    TravelerManagerPage._ts = new TaskCompletionSource<MyTraveler>();
                    await Application.Current.MainPage.Navigation.PushModalAsync(new NavigationPage(new TravelerManagerPage("refresh", true)));
                    return TravelerManagerPage._ts.Task;
                }).Result;
            }
            var picked = Pick();
            Assert.True(Phone.Driver.WaitFor("Rina Wijaya", TimeSpan.FromSeconds(5)), Phone.Driver.Screen());
            Assert.DoesNotContain("== Data Penumpang ==", Run("tap Rina Wijaya"));
            Assert.True(picked.Wait(3000));
            Assert.Equal("C1234567", picked.Result.Details.Single(d => d.TipeId == "pas").Number);

            picked = Pick();
            Assert.True(Phone.Driver.WaitFor("Rina Wijaya", TimeSpan.FromSeconds(5)), Phone.Driver.Screen());
            Run("tap Tambah");
            Assert.True(picked.Wait(3000));
            Assert.Null(picked.Result);
            TravelerManagerPage._ts = null;
        }
    }
}
