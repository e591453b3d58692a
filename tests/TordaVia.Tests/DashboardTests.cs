using System;
using System.Linq;
using System.Threading;
using TordaVia.Services;
using Xamarin.Essentials;
using Xunit;

namespace TordaVia.Tests
{
    public class DashboardTests
    {
        const string Reseller = "081234567890";
        const string SubAgent = "081399990000";

        // A reseller without OTP signs in and lands on the dashboard; the stored login opens it again at the next start.
        [Fact]
        public void SignInOpensTheDashboardAndTheNextStartGoesStraightThere()
        {
            Phone.SignIn(Reseller);

            var again = Phone.Start(keepData: true);
            Assert.DoesNotContain("== Login ==", again);
            Assert.Contains("Tabs:", again);
        }

        // A guest gets the travel menu; its services ask for a login first.
        [Fact]
        public void AGuestSeesTheTravelMenuAndIsAskedToLogIn()
        {
            Phone.Start();
            Assert.Contains("Pelni", Phone.Driver.Execute("tap MASUK SEBAGAI TAMU"));
            Assert.Contains("[alert] Login Diperlukan", Phone.Driver.Execute("tap Pesawat"));
        }

        // The home tab shows the balance, the banners and the latest news from the backend; the $home campaign pops up;
        // the complaint line opens WhatsApp, and so does the mentor's number, kept in local form ("0812…"), with 62 in
        // place of the 0; a news item opens through /supports/news/detail; TOPUP opens the top-up form.
        [Fact]
        public void TheHomeTabShowsBalanceBannersAndNewsAndOpensANewsItem()
        {
            Phone.SignIn(Reseller);
            var phone = Phone.Driver;
            Assert.True(phone.WaitFor("LIHAT PROMO", TimeSpan.FromSeconds(5)), phone.Screen());
            phone.Execute("back");
            Assert.True(phone.WaitFor("Promo Tiket Kereta Mudik Lebaran", TimeSpan.FromSeconds(5)), phone.Screen());
            var home = phone.Screen();
            Assert.Contains("1.250.000", home);
            Assert.Contains("[Image promo-pesawat.jpg]", home);

            Assert.Contains("[link] https://api.whatsapp.com/send?phone=6285311111010", phone.Execute("tap Nomor WhatsApp Ditjen PKTN 0853-1111-1010"));

            var news = phone.Execute("tap Promo Tiket Kereta Mudik Lebaran");
            Assert.Contains("== Berita ==", news);
            Assert.Contains("Pemesanan tiket kereta untuk masa angkutan Lebaran", news);

            phone.Execute("back");
            var topup = phone.Execute("tap TOPUP");
            Assert.True(phone.WaitFor("MANDIRI", TimeSpan.FromSeconds(5)), topup + phone.Screen());

            // Rina's mentor is Budi.
            Phone.SignIn(SubAgent);
            Assert.True(phone.WaitFor("LIHAT PROMO", TimeSpan.FromSeconds(5)), phone.Screen());
            phone.Execute("back");
            Assert.Contains("[sheet] Kontak Mentor", phone.Execute("tap Budi Santoso"));
            Assert.Contains("[link] https://api.whatsapp.com/send?phone=6281234567890", phone.Execute("answer WA"));
        }

        // The travel tab lists the services with Pelni last; the deposit tab shows the balance and the VA cards.
        [Fact]
        public void TheTravelAndDepositTabsShowTheirMenusAndCards()
        {
            Phone.SignIn(Reseller);
            var phone = Phone.Driver;
            phone.Execute("back");

            var travel = phone.Execute("tap Travel");
            Assert.Contains("[*Travel*]", travel);
            Assert.True(travel.IndexOf("Kereta Api", StringComparison.Ordinal) < travel.IndexOf("Pelni", StringComparison.Ordinal), travel);

            var deposit = phone.Execute("tap Deposit");
            Assert.Contains("1.250.000", deposit);
            Assert.Contains("BNI VIRTUAL ACCOUNT", deposit);
            Assert.Contains("9880 0812 3456 7890", deposit);
        }

        // Logging out from the side menu ends the session on the backend, clears the stored login and shows the login
        // page, which is also where the next start opens.
        [Fact]
        public void LogoutFromTheSideMenuReturnsToLoginForGood()
        {
            Phone.SignIn(Reseller);
            var phone = Phone.Driver;
            phone.Execute("back");
            Assert.Contains("Keluar", phone.Execute("tap Open Menu"));
            phone.Execute("tap Keluar");
            Assert.Contains("== Login ==", phone.Execute("answer Ya"));
            Assert.Null(Constants.Me);

            Assert.Contains("== Login ==", Phone.Start(keepData: true, keepBackend: true));
        }

        // When the backend says an update is out, the dashboard offers it and UPDATE opens the store.
        [Fact]
        public void AnUpdateOnTheBackendIsOfferedAtTheDashboard()
        {
            Phone.Start();
            lock (Phone.Backend.Store.Sync)
                Phone.Backend.Store.Home.UpdateApp = true;
            Phone.Driver.Execute("type \"Nomor Telepon\" " + Reseller);
            Phone.Driver.Execute("tap MASUK");
            Assert.True(Phone.Driver.WaitFor("[alert] UPDATE TERSEDIA", TimeSpan.FromSeconds(10)), Phone.Driver.Screen());
            Assert.Contains("[intent] store market://details", Phone.Driver.Execute("answer UPDATE"));
        }

        // After a fresh sign-in the phone's location reaches /locations/update.
        [Fact]
        public void TheLocationIsSentAfterSignIn()
        {
            Phone.SignIn(Reseller);

            var user = Phone.Backend.Store.Users.Single(u => u.MemberPhone == Reseller);
            Assert.True(Phone.Driver.WaitFor("LIHAT PROMO", TimeSpan.FromSeconds(5)));
            Phone.Driver.Execute("wait 2500");
            Assert.Equal("-6.2", user.Latitude);
            Assert.Equal("106.8", user.Longitude);
        }

        // A login refreshed a day ago or more is refreshed at the start; a refresh token the backend doesn't know ends
        // the session with the backend's message.
        [Fact]
        public void ADayOldLoginIsRefreshedAndAnUnknownOneEndsTheSession()
        {
            Phone.SignIn(Reseller);
            App.IsFirstLogin = false; // as 5 s after the home tab is built
            Preferences.Set("lastrefresh", DateTime.Now.AddDays(-2).ToString());
            // With the phone's location off, the refresh has no location to send.
            Environment.SetEnvironmentVariable("DEVICE_LOCATION", null);
            try
            {
                Assert.Contains("Tabs:", Phone.Start(keepData: true, keepBackend: true));
                Assert.True(SpinWait.SpinUntil(() => DateTime.Now - DateTime.Parse(Preferences.Get("lastrefresh", "")) < TimeSpan.FromMinutes(1), TimeSpan.FromSeconds(5)));
                Phone.Driver.Execute("wait 1000");
            }
            finally
            {
                Environment.SetEnvironmentVariable("DEVICE_LOCATION", "-6.2,106.8");
            }
            Assert.NotEqual("0", Phone.Backend.Store.Users.Single(u => u.MemberPhone == Reseller).Latitude);

            Preferences.Set("lastrefresh", DateTime.Now.AddDays(-2).ToString());
            Phone.Start(keepData: true);
            Assert.True(Phone.Driver.WaitFor("[alert] KESALAHAN:  Sesi berakhir", TimeSpan.FromSeconds(10)), Phone.Driver.Screen());
            Assert.Contains("== Login ==", Phone.Driver.Execute("answer OK"));
            Assert.Null(Constants.Me);
        }
    }
}
