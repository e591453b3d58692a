using System;
using Xunit;

namespace TordaVia.Tests
{
    public class SharedTests
    {
        const string Reseller = "081234567890";

        // The hotel form's check-in opens the calendar page: a chosen date comes back to the form (check-out follows),
        // a past date gets the app's alert and the calendar stays.
        [Fact]
        public void TheCalendarReturnsAChosenDateAndRefusesAPastOne()
        {
            Phone.SignIn(Reseller);
            var phone = Phone.Driver;
            Assert.True(phone.WaitFor("LIHAT PROMO", TimeSpan.FromSeconds(5)), phone.Screen());
            phone.Execute("back");
            phone.Execute("tap Travel");
            phone.Execute("tap Hotel");

            Assert.Contains("== Tanggal Check-in ==", phone.Execute("tap Tanggal Check-in"));
            var checkin = DateTime.Today.AddDays(40);
            var form = phone.Execute("date Calendar " + checkin.ToString("yyyy-MM-dd"));
            Assert.Contains("== Cari Hotel ==", form);
            Assert.Contains(checkin.ToString("ddd, dd MMM yyyy"), form);
            Assert.Contains(checkin.AddDays(1).ToString("ddd, dd MMM yyyy"), form);

            phone.Execute("tap Tanggal Check-in");
            var past = phone.Execute("date Calendar " + DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"));
            Assert.Contains("[alert] KESALAHAN: Tanggal tidak boleh sebelum hari ini", past);
            Assert.Contains("== Tanggal Check-in ==", phone.Execute("answer OK"));
        }
    }
}
