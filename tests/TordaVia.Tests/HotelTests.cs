using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DeviceStandIn;
using Xunit;

namespace TordaVia.Tests
{
    public class HotelTests
    {
        const string Reseller = "081234567890";
        static readonly TimeSpan Soon = TimeSpan.FromSeconds(5);

        static PhoneDriver OpenHotelForm()
        {
            Phone.SignIn(Reseller);
            var phone = Phone.Driver;
            Assert.True(phone.WaitFor("LIHAT PROMO", Soon), phone.Screen());
            phone.Execute("back");
            phone.Execute("tap Travel");
            Assert.Contains("== Cari Hotel ==", phone.Execute("tap Hotel"));
            return phone;
        }

        // The destination picker: keyword (3 letters), the row tapped comes back to the form.
        static void PickDestination(PhoneDriver phone, string keyword, string row)
        {
            phone.Execute("tap Tujuan");
            phone.Execute("type txtfi " + keyword);
            Assert.True(phone.WaitFor(row, Soon), phone.Screen());
            Assert.Contains("== Cari Hotel ==", phone.Execute("tap " + row));
        }

        static PhoneDriver BandungResults()
        {
            var phone = OpenHotelForm();
            PickDestination(phone, "bandung", "Bandung");
            Assert.Contains("Hotel Braga Asri", phone.Execute("tap CARI"));
            return phone;
        }

        // The picker shows the popular places, searches the backend from three letters (countries, cities and hotels;
        // a country searches its hotels) and keeps the place picked under the last searches; a keyword that matches
        // nothing says so.
        [Fact]
        public void TheDestinationPickerSearchesByKeywordAndKeepsTheLastPick()
        {
            var phone = OpenHotelForm();
            var picker = phone.Execute("tap Tujuan");
            Assert.Contains("Destinasi Populer", picker);
            Assert.DoesNotContain("Pencarian Terakhir", picker);

            phone.Execute("type txtfi sing");
            Assert.True(phone.WaitFor("Wilayah", Soon), phone.Screen());
            var found = phone.Screen();
            Assert.Contains("Kota", found);
            Assert.Contains("Singapura", found);
            Assert.Contains("Singapura", phone.Execute("tap Wilayah"));
            Assert.Contains("Marina Bay Lodge", phone.Execute("tap CARI"));
            phone.Execute("back");

            PickDestination(phone, "braga", "Hotel Braga Asri");
            phone.Execute("tap Tujuan");
            picker = phone.Execute("tap cleartxtbtn");
            Assert.Contains("Pencarian Terakhir", picker);
            Assert.Contains("Bandung, Indonesia", picker);

            phone.Execute("type txtfi zzzz");
            Assert.True(phone.WaitFor("Kata kunci tidak ditemukan", Soon), phone.Screen());
        }

        // The form refuses to search without a destination; a city opens its results for the nights and rooms chosen,
        // and the search then stands in the form's history, which searches again and can be cleared.
        [Fact]
        public void TheFormSearchesACityAndKeepsTheSearchInItsHistory()
        {
            var phone = OpenHotelForm();
            Assert.Contains("[alert] CARI HOTEL: Mohon pilih destinasi tujuan dulu", phone.Execute("tap CARI"));
            phone.Execute("answer OK");

            PickDestination(phone, "bandung", "Bandung");
            phone.Execute("pick NightPicker 2 Malam");
            phone.Execute("tap Tamu dan Kamar");
            phone.Execute("pick StepperAdult 2");
            phone.Execute("pick StepperRoom 2");
            phone.Execute("tap SELESAI");
            var results = phone.Execute("tap CARI");
            Assert.Contains(DateTime.Today.ToString("dd MMMM yyyy") + ", 2 malam, 2 kamar", results);
            Assert.Contains("Hotel Braga Asri", results);

            phone.Execute("back");
            phone.Execute("back");
            var form = phone.Execute("tap Hotel");
            Assert.Contains("Pencarian Terakhir", form);
            Assert.Contains(DateTime.Today.ToString("dd MMM yyyy") + " - " + DateTime.Today.AddDays(2).ToString("dd MMM yyyy"), form);
            Assert.Contains("2 Tamu, 2 Kamar", form);
            Assert.Contains("2 malam, 2 kamar", phone.Execute("tap 2 Tamu, 2 Kamar"));

            phone.Execute("back");
            phone.Execute("tap HAPUS");
            Assert.DoesNotContain("Pencarian Terakhir", phone.Execute("answer Ya"));
        }

        // The city's hotels come five a page, the next page as the list is read to its end; a hotel without a room
        // left gets the app's alert. The sheet sorts and filters, the name search narrows, GANTI searches anew.
        [Fact]
        public void TheResultsPageSortFilterSearchByNameAndChange()
        {
            var phone = BandungResults();
            Assert.DoesNotContain("Lembang Valley Lodge", phone.Screen());
            Assert.True(phone.WaitFor("Lembang Valley Lodge", Soon), phone.Screen());
            Assert.Contains("Kamar Habis", phone.Screen());
            Assert.Contains("[alert] Tidak Tersedia", phone.Execute("tap Lembang Valley Lodge"));
            phone.Execute("answer OK");

            Assert.Contains("[Radio Harga Terendah]", phone.Execute("tap Sort & Filter"));
            phone.Execute("tap Harga Terendah");
            phone.Execute("tap 4 Bintang");
            var sorted = phone.Execute("tap Terapkan");
            Assert.DoesNotContain("Dago Hill Resort", sorted);
            Assert.True(sorted.IndexOf("Hotel Braga Asri") < sorted.IndexOf("Lembang Valley Lodge"), sorted);
            phone.Execute("tap Sort & Filter");
            phone.Execute("tap Reset");
            Assert.Contains("Dago Hill Resort", phone.Execute("tap Terapkan"));

            var byName = phone.Execute("type Searchbar dago");
            Assert.Contains("Dago Hill Resort", byName);
            Assert.DoesNotContain("Hotel Braga Asri", byName);

            phone.Execute("tap GANTI");
            phone.Execute("pick NightPicker 3 Malam");
            Assert.Contains(", 3 malam, 1 kamar", phone.Execute("tap CARI HOTEL"));
        }

        // A hotel of the results shows its detail from /hotels/detail with the booking countdown; a room of the list
        // opens the booking form with that room for every room booked, and the room list changes one of them.
        [Fact]
        public void TheDetailShowsTheHotelAndItsRoomsAndEachRoomBookedIsChosen()
        {
            var phone = BandungResults();
            var detail = phone.Execute("tap Hotel Braga Asri");
            Assert.Contains("== Hotel Detail ==", detail);
            Assert.Contains("Jl. Braga No. 45  Bandung, Indonesia", detail);
            Assert.Contains("[Image ic_faselitas_wifi.png]", detail);
            Assert.Contains("Tidak dapat dibatalkan", detail);
            Assert.Contains("Double - Bed and Breakfast", detail);
            Assert.True(phone.WaitFor("Waktu pemesanan 19:5", Soon), phone.Screen());

            var form = phone.Execute("tap SUPERIOR");
            Assert.Contains("== Data Tamu & Kamar ==", form);
            Assert.Contains("Kamar 1", form);
            Assert.Contains("SUPERIOR - Twin", form);
            Assert.Contains("DELUXE", phone.Execute("tap Kamar 1"));
            Assert.Contains("DELUXE - Double", phone.Execute("tap DELUXE"));
        }

        // From the form: a hotel picked by name opens its detail; its DELUXE for both rooms, the guest, PESAN.
        static string BookTwoDeluxeRooms(PhoneDriver phone, bool withName = true)
        {
            PickDestination(phone, "braga", "Hotel Braga Asri");
            phone.Execute("tap Tamu dan Kamar");
            phone.Execute("pick StepperAdult 2");
            phone.Execute("pick StepperRoom 2");
            phone.Execute("tap SELESAI");
            Assert.Contains("== Hotel Detail ==", phone.Execute("tap CARI"));
            phone.Execute("tap DELUXE");
            if (withName)
                phone.Execute("type \"Nama Tamu\" Andi Wijaya");
            phone.Execute("type \"Nomor Telepon\" 081299887766");
            return phone.Execute("tap PESAN");
        }

        // A guest form without a name is refused by the backend; a filled one books the rooms and the summary counts
        // down the time left to pay.
        [Fact]
        public void BookingAHotelShowsTheSummaryWithItsCountdown()
        {
            var phone = OpenHotelForm();
            Assert.Contains("[alert] KESALAHAN: Nama tamu harus diisi", BookTwoDeluxeRooms(phone, withName: false));
            phone.Execute("answer OK");

            phone.Execute("type \"Nama Tamu\" Andi Wijaya");
            var summary = phone.Execute("tap PESAN");
            Assert.Contains("== Review Pesanan ==", summary);
            Assert.True(phone.WaitFor("Selesaikan pembayaran dalam 29:5", Soon), phone.Screen());
            var booking = Phone.Backend.Store.HotelBookings.Single();
            Assert.Contains("No. Pesanan " + booking.Id, summary);
            Assert.Equal(2 * 820000m, booking.Total);
            Assert.Equal("Andi Wijaya", booking.Name);
        }

        // BAYAR opens the gateway's page for the booking, which waits; once paid, the booking is issued and shown, and
        // the pages of the booking (review, detail, rooms) are gone from under it.
        [Fact]
        public void PayingTheSummaryIssuesTheBooking()
        {
            var phone = OpenHotelForm();
            BookTwoDeluxeRooms(phone);
            var gateway = phone.Execute("tap BAYAR");
            Assert.Contains("[web] Menunggu Pembayaran", gateway);
            Assert.Contains("== Pembayaran ==", gateway);

            var booking = Phone.Backend.Store.HotelBookings.Single();
            Assert.True(Phone.Backend.Store.MarkPaid(booking.Id.ToString()));
            Assert.True(phone.WaitFor("Status: issued", TimeSpan.FromSeconds(10)), phone.Screen());
            Assert.Contains("Voucher VHT" + booking.Id, phone.Screen());
            Assert.Contains("== Cari Hotel ==", phone.Execute("back"));
        }

        // The report list shows this run's bookings of the dates chosen; a booking opens its detail, whose BAYAR goes
        // through the gateway, and once paid the voucher is a PDF of the booking, with its price when asked.
        [Fact]
        public void TheReportsListTheBookingsAndAPaidOneGivesItsVoucher()
        {
            var phone = OpenHotelForm();
            BookTwoDeluxeRooms(phone);
            phone.Execute("back");
            phone.Execute("back");
            phone.Execute("back");
            var list = phone.Execute("tap History Pembelian");
            Assert.Contains("Hotel Braga Asri", list);
            Assert.Contains("• booking", list);
            phone.Execute("date DateTo " + DateTime.Today.AddDays(-5).ToString("yyyy-MM-dd"));
            Assert.Contains("TIDAK ADA DATA", phone.Execute("wait 500"));
            phone.Execute("date DateTo " + DateTime.Today.ToString("yyyy-MM-dd"));

            var detail = phone.Execute("tap Hotel Braga Asri");
            Assert.Contains("Tamu: MR Andi Wijaya, 081299887766", detail);
            Assert.Contains("Total IDR 1.640.000", detail);
            Assert.Contains("[web] Menunggu Pembayaran", phone.Execute("tap BAYAR"));
            var booking = Phone.Backend.Store.HotelBookings.Single();
            Phone.Backend.Store.MarkPaid(booking.Id.ToString());
            Assert.True(phone.WaitFor("UNDUH VOUCHER", TimeSpan.FromSeconds(10)), phone.Screen());

            Assert.Contains("Tampilan Harga", phone.Execute("tap UNDUH VOUCHER"));
            Assert.Contains("%2Fhotels%2Freceipt%2F" + booking.Id + "%3Ff%3D1", phone.Execute("answer Tampilkan Harga"));
            var shared = Regex.Match(phone.Execute("tap Share"), @"\[share\] Voucher Hotel: (\S+\.pdf)");
            Assert.True(shared.Success, phone.Screen());
            var pdf = File.ReadAllText(shared.Groups[1].Value);
            Assert.Contains("VOUCHER HOTEL VHT" + booking.Id, pdf);
            Assert.Contains("Kamar 2: DELUXE - Double - Bed and Breakfast", pdf);
            Assert.Contains("Total: Rp 1.640.000", pdf);
        }

        // A booking waiting on the gateway changes its payment: the open payment is cancelled and a new one is opened.
        [Fact]
        public void ChangingThePaymentCancelsTheOpenOneAndOpensANewOne()
        {
            var phone = OpenHotelForm();
            BookTwoDeluxeRooms(phone);
            Assert.Contains("[web] Menunggu Pembayaran", phone.Execute("tap BAYAR"));
            var booking = Phone.Backend.Store.HotelBookings.Single();
            var first = Phone.Backend.Store.Payment(booking.Id.ToString());
            Assert.Contains("[Button GANTI METODE PEMBAYARAN]", phone.Execute("back"));

            Assert.Contains("[alert] Konfirmasi: Pembayaran dengan Pembayaran Online akan dibatalkan", phone.Execute("tap GANTI METODE PEMBAYARAN"));
            Assert.Contains("[web] Menunggu Pembayaran", phone.Execute("answer Ya"));
            Assert.Equal("cancelled", first.Status);
            var second = Phone.Backend.Store.Payment(booking.Id.ToString());
            Assert.NotEqual(first.Id, second.Id);
            Assert.Equal("unpaid", second.Status);
        }

        // A booking not paid within its time limit: the summary says the time is up and closes; the backend lets the
        // booking expire, as the report list shows, and its rooms are on offer again.
        [Fact]
        public void ABookingNotPaidInTimeExpires()
        {
            var phone = OpenHotelForm();
            lock (Phone.Backend.Store.Sync)
                Phone.Backend.Store.HotelPayLimit = TimeSpan.FromSeconds(3);
            Assert.Contains("== Review Pesanan ==", BookTwoDeluxeRooms(phone));
            Assert.True(phone.WaitFor("[alert] Waktu Habis", TimeSpan.FromSeconds(10)), phone.Screen());
            Assert.Contains("== Data Tamu & Kamar ==", phone.Execute("answer OK"));

            phone.Execute("back");
            phone.Execute("back");
            var reports = phone.Execute("tap History Pembelian");
            Assert.Contains("== Laporan Hotel ==", reports);
            Assert.Contains("• expired", reports);
            phone.Execute("back");
            Assert.Contains("Double - Bed and Breakfast", phone.Execute("tap CARI"));

            // A summary left before the time is up says nothing when it is.
            lock (Phone.Backend.Store.Sync)
                Phone.Backend.Store.HotelPayLimit = TimeSpan.FromSeconds(6);
            phone.Execute("tap DELUXE");
            phone.Execute("type \"Nama Tamu\" Andi Wijaya");
            phone.Execute("type \"Nomor Telepon\" 081299887766");
            Assert.Contains("== Review Pesanan ==", phone.Execute("tap PESAN"));
            Assert.DoesNotContain("Waktu Habis", phone.Execute("back"));
            Assert.False(phone.WaitFor("[alert] Waktu Habis", TimeSpan.FromSeconds(8)), phone.Screen());
        }
    }
}
