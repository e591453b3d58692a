/*
 * Drives the signed-in app through the text driver to check flight after-sales screens: the refund
 * and rebook reports with their detail and PDF receipt, the airlines' web check-in links, and the
 * saved-traveler list with its form and its picker mode. Each test starts through Home, then
 * arranges server data directly in Phone.Backend.Store, by seeding a transaction with its requests
 * or removing records, and reads the screens back as text. Server-side results are checked in the
 * store's collections in the same test, so what the screen shows and what the server holds are
 * compared together. Where no tap leads to a page, the test reaches into Xamarin.Forms on the main
 * thread and navigates there itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using GrassApi;
using Prism.Navigation;
using TordaVia.Models.APIModels.Flight;
using TordaVia.ViewModels.Flight;
using TordaVia.Views.Dashboard;
using TordaVia.Views.Help;
using Xamarin.Forms;
using Xunit;

namespace TordaVia.Tests
{
    public class FlightAfterSalesTests
    {
        const string Reseller = "081234567890";

        /// <summary>
        /// Returns the screen text after the command, so one call both acts and gives what the
        /// assertions read.
        /// </summary>
        static string Run(string command) => Phone.Driver.Execute(command);

        /// <summary>Signed in, with the dashboard's campaign popup closed.</summary>
        static void Home()
        {
            Phone.SignIn(Reseller);
            // Waiting for the campaign popup's LIHAT PROMO before "back" makes the back close that
            // popup instead of leaving the dashboard.
            Assert.True(Phone.Driver.WaitFor("LIHAT PROMO", TimeSpan.FromSeconds(5)), Phone.Driver.Screen());
            Run("back");
        }

        /// <summary>
        /// Finds a saved traveler by full name in the server's passenger list; null when none
        /// matches, which the delete tests assert on.
        /// </summary>
        static JsonObject Saved(string name) => Phone.Backend.Store.Flight.Passengers.FirstOrDefault(p => (string)p["name"] == name);

        static string OpenSavedTravelers()
        {
            Home();
            Run("tap Open Menu");
            Run("tap Data Penumpang");
            // A seeded traveler's name is the sign that the list has loaded; the 500 ms wait then
            // lets the remaining rows, such as the phone numbers callers look for, reach the
            // returned screen.
            Assert.True(Phone.Driver.WaitFor("Rina Wijaya", TimeSpan.FromSeconds(5)), Phone.Driver.Screen());
            return Run("wait 500");
        }

        /// <summary>
        /// An issued round trip CGK-DPS (GA402, back GA403) of the seed reseller for two passengers, with a refund of
        /// the first passenger's departure and a rebook of both passengers' trip, both made now, and an older refund;
        /// as the flight detail's requests would leave them.
        /// </summary>
        static FlightTransaction SeedRequests()
        {
            var store = Phone.Backend.Store;
            // Builds a segment from the leg with that flight number and its first fare, departing
            // the given number of days from today at the leg's own time of day; for example, an
            // Etd of 07:00 with days 10 departs at 07:00 ten days ahead.
            FlightSegment Seg(string no, int days)
            {
                var leg = store.Flight.Legs.Single(l => l.No == no);
                return new FlightSegment { Leg = leg, Fare = leg.Fares[0], Etd = DateTime.Today.AddDays(days) + TimeSpan.Parse(leg.Etd) };
            }
            // Passengers use the server's JSON shape: all adults ("adt"), each with a title and
            // split first and last names.
            JsonObject Pax(string title, string first, string last) => new JsonObject { ["type"] = "adt", ["title"] = title, ["first_name"] = first, ["last_name"] = last };
            var tx = new FlightTransaction
            {
                Id = 24901, User = store.Users.Single(u => u.MemberPhone == Reseller), Adt = 2, Status = "issued", Pnr = "TV9001",
                Departure = { Seg("GA402", 10) }, Return = { Seg("GA403", 14) },
                Passengers = new JsonArray(Pax("MR", "Andi", "Wijaya"), Pax("MRS", "Rina", "Wijaya")),
                TotalFare = 4200000, Created = DateTime.Now.AddDays(-12),
            };
            store.FlightTransactions.Add(tx);
            var now = DateTime.Now;
            // Passenger ids are the transaction id times ten plus the passenger's 1-based
            // position, so 249011 is Andi and 249012 is Rina; legs are "d" for the departure and
            // "r" for the return.
            store.FlightRefunds.Add(new FlightRequestRecord { Id = 1, TransactionId = tx.Id, Passengers = { tx.Id * 10 + 1 }, Legs = { "d" }, Reason = "Sakit", Created = now });
            // The rebook's Reason holds the new flight numbers, which its receipt prints as
            // Penerbangan baru.
            store.FlightRebooks.Add(new FlightRequestRecord { Id = 2, TransactionId = tx.Id, Passengers = { tx.Id * 10 + 1, tx.Id * 10 + 2 }, Legs = { "d", "r" }, Reason = "GA404,GA405", Created = now });
            // Made ten days back and already refunded: it shows as DIREFUND, lists after RF00001,
            // and falls outside the three-day date filter used below.
            store.FlightRefunds.Add(new FlightRequestRecord { Id = 3, TransactionId = tx.Id, Passengers = { tx.Id * 10 + 2 }, Legs = { "r" }, Reason = "Batal", Status = "refunded", Created = now.AddDays(-10) });
            return tx;
        }

        /// <summary>The report page as a page of the app opens it by its name (nothing in the app opens it yet).</summary>
        static string OpenReport(string refundOrRebook)
        {
            // Navigates on the main thread with a Prism navigation service rooted at the
            // dashboard's tabbed page, passing the refund-or-rebook key; Wait blocks the test
            // until the push completes.
            Device.InvokeOnMainThreadAsync(() => new PageNavigationService(DashboardTabbed.GlobalTabbedPage)
                .NavigateAsync("FlightReportRefundPage", new NavigationParameters { { FlightReportRefundPageViewModel.REFUND_OR_REBOOK, refundOrRebook } })).Wait();
            // Either report counts as loaded once one of its seeded numbers appears; the second
            // wait runs only after the first has timed out, so the rebook report can take up to
            // ten seconds.
            Assert.True(Phone.Driver.WaitFor("RB00002", TimeSpan.FromSeconds(5)) || Phone.Driver.WaitFor("RF00001", TimeSpan.FromSeconds(5)), Phone.Driver.Screen());
            return Run("wait 300");
        }

        // The refund report lists this run's refund requests (newest first), the dates narrow it; a row opens the
        // request's detail. The rebook report's row opens its detail with both legs and its receipt, a PDF of the
        // request.
        [Fact]
        public void RefundAndRebookReportsListTheRequestsWithTheirDetailAndReceipt()
        {
            Home();
            var tx = SeedRequests();
            var report = OpenReport("refund");
            Assert.Contains("== Laporan Refund ==", report);
            // Newest first: RF00001, made now, must come before RF00003 from ten days ago.
            Assert.True(report.IndexOf("RF00001", StringComparison.Ordinal) < report.IndexOf("RF00003", StringComparison.Ordinal), report);
            Assert.Contains("DIREFUND", report);
            Assert.DoesNotContain("RB00002", report);
            Run("date DateFrom " + DateTime.Today.AddDays(-3).ToString("yyyy-MM-dd"));
            Run("date DateTo " + DateTime.Today.ToString("yyyy-MM-dd"));
            // The 1500 ms wait gives the list time to reload for the narrowed dates before the
            // older refund is checked gone.
            Assert.DoesNotContain("RF00003", Run("wait 1500"));

            var detail = Run("tap RF00001");
            // The tap returns before the detail has loaded; waiting for the departure's flight
            // number and then 300 ms more yields the full detail.
            Assert.True(Phone.Driver.WaitFor("GA402", TimeSpan.FromSeconds(3)), Phone.Driver.Screen());
            detail = Run("wait 300");
            Assert.Contains("== Detail Refund ==", detail);
            Assert.Contains("No. Transaksi: " + tx.Id, detail);
            Assert.Contains("Status: SEDANG DIPROSES", detail);
            Assert.Contains("Andi Wijaya", detail);
            Assert.Contains("pergi", detail);
            // The refund covers only Andi's departure, so neither the return flight nor the other
            // passenger appears, and a refund still in process offers no receipt.
            Assert.DoesNotContain("GA403", detail);
            Assert.DoesNotContain("Rina", detail);
            Assert.DoesNotContain("CETAK STRUK", detail);
            // Two backs leave the detail and then the report before the rebook report is opened.
            Run("back");
            Run("back");

            Assert.Contains("== Laporan Rebook ==", OpenReport("rebook"));
            Run("tap RB00002");
            Assert.True(Phone.Driver.WaitFor("GA403", TimeSpan.FromSeconds(3)), Phone.Driver.Screen());
            detail = Run("wait 300");
            Assert.Contains("PULANG", detail);
            Assert.Contains("Rina Wijaya", detail);
            Assert.Contains("pulang-pergi", detail);
            // The receipt first asks whether to show prices; answering opens it with a Share
            // action.
            Assert.Contains("[sheet] Tampilan Harga", Run("tap CETAK STRUK"));
            Run("answer Tampilkan Harga");
            // The share line carries the PDF's file path, which is read back as text to check its
            // header and fields.
            var shared = Regex.Match(Run("tap Share"), @"\[share\] Rebook: (\S+\.pdf)");
            Assert.True(shared.Success, Phone.Driver.Screen());
            var pdf = File.ReadAllText(shared.Groups[1].Value);
            Assert.StartsWith("%PDF", pdf);
            Assert.Contains("No. rebook: RB00002", pdf);
            Assert.Contains("Penerbangan baru: GA404,GA405", pdf);
            Assert.Contains("Total transaksi: Rp 4.200.000", pdf);
        }

        // A request the server no longer has is refused with its message, and the detail stays empty.
        [Fact]
        public void ARequestGoneFromTheServerIsRefused()
        {
            Home();
            SeedRequests();
            OpenReport("refund");
            // The refund is removed after the report has listed it, so the row is still there but
            // loading its detail fails.
            Phone.Backend.Store.FlightRefunds.RemoveAll(r => r.Id == 1);
            // The error can come with the tap's own screen or shortly after it, so both are
            // accepted.
            Assert.True(Run("tap RF00001").Contains("[alert] KESALAHAN: Data refund tidak ditemukan")
                || Phone.Driver.WaitFor("Data refund tidak ditemukan", TimeSpan.FromSeconds(3)), Phone.Driver.Screen());
            Assert.DoesNotContain("GA402", Run("answer OK"));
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
            // Each tap yields a [link] line with the URL that row opens.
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
            // The edit form opens filled from the saved traveler, including the KTP number.
            Assert.Contains("[Entry 3171011204880001]", form);
            Run("type ContactFullnameEntry Andi Pratama");
            Run("type InputNumSim 123456789012");
            Run("tap SIMPAN");
            Assert.True(Phone.Driver.WaitFor("Andi Pratama", TimeSpan.FromSeconds(3)), Phone.Driver.Screen());
            var andi = Saved("Andi Pratama");
            // Saving keeps the existing KTP detail and adds the SIM typed in, in that order.
            Assert.Equal(new[] { "ktp:3171011204880001", "sim:123456789012" },
                ((JsonArray)andi["details"]).Select(d => (string)d["type"] + ":" + (string)d["number"]));

            Run("tap Tambah");
            Run("pick Titel Ny.");
            Run("type ContactFullnameEntry Sari Dewi");
            Run("type Nophone 081299998888");
            Run("type InputNumPass X1234567");
            Run("tap SIMPAN");
            Assert.True(Phone.Driver.WaitFor("081299998888", TimeSpan.FromSeconds(3)), Phone.Driver.Screen());
            // The Ny. picked on the form is stored as the title MRS.
            Assert.Equal("MRS", (string)Saved("Sari Dewi")["title"]);
            Assert.Equal("X1234567", (string)Saved("Sari Dewi")["details"][0]["number"]);

            Run("tap Rina Wijaya");
            // Deleting is done from the traveler's form and asks for confirmation first; after Ya
            // the list reloads without that name, both on screen and on the server.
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
            // Each check stops the save with its own alert, in this order: title, name, phone,
            // then KTP; OK dismisses the alert before the next field is fixed.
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
            // None of the refused saves reached the server.
            Assert.Null(Saved("Budi Raharjo"));
            Run("back");

            Run("tap Rina Wijaya");
            // Removing the traveler on the server after its form is open makes the delete request
            // find nothing.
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
                // The static completion source is set before the modal push because the page
                // reports its result through it; the returned task completes when the page gives a
                // traveler or null.
                return Device.InvokeOnMainThreadAsync(async () =>
                {
                    TravelerManagerPage._ts = new TaskCompletionSource<MyTraveler>();
                    await Application.Current.MainPage.Navigation.PushModalAsync(new NavigationPage(new TravelerManagerPage("refresh", true)));
                    return TravelerManagerPage._ts.Task;
                }).Result;
            }
            var picked = Pick();
            Assert.True(Phone.Driver.WaitFor("Rina Wijaya", TimeSpan.FromSeconds(5)), Phone.Driver.Screen());
            // In picker mode a tap closes the page and gives the traveler instead of opening the
            // edit form.
            Assert.DoesNotContain("== Data Penumpang ==", Run("tap Rina Wijaya"));
            Assert.True(picked.Wait(3000));
            // The picked traveler carries its passport detail, with type id "pas".
            Assert.Equal("C1234567", picked.Result.Details.Single(d => d.TipeId == "pas").Number);

            picked = Pick();
            Assert.True(Phone.Driver.WaitFor("Rina Wijaya", TimeSpan.FromSeconds(5)), Phone.Driver.Screen());
            Run("tap Tambah");
            // Tambah completes the task with null rather than a traveler.
            Assert.True(picked.Wait(3000));
            Assert.Null(picked.Result);
            // Clearing the static source leaves no picker state behind for later tests.
            TravelerManagerPage._ts = null;
        }
    }
}
