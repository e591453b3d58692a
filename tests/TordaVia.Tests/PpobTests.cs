using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace TordaVia.Tests
{
    public class PpobTests
    {
        const string Reseller = "081234567890";
        const string Pin = "123456";

        static DeviceStandIn.PhoneDriver P => Phone.Driver;

        static GrassApi.UserRecord Budi => Phone.Backend.Store.Users.Single(u => u.MemberPhone == Reseller);

        /// <summary>Signed in, past the campaign popup, on the services of the home tile "Pulsa &amp; PPOB".</summary>
        static string OpenServices()
        {
            Phone.SignIn(Reseller);
            Assert.True(P.WaitFor("LIHAT PROMO", TimeSpan.FromSeconds(5)), P.Screen());
            P.Execute("back");
            var services = P.Execute("tap Pulsa & PPOB");
            Assert.True(P.WaitFor("PLN Prabayar", TimeSpan.FromSeconds(5)), services + P.Screen());
            return P.Screen();
        }

        /// <summary>The popup's Bayar, then the PIN dialog with pin; returns what KIRIM shows.</summary>
        static string PayWithPin(string pin)
        {
            Assert.Contains("Masukkan PIN", P.Execute("tap Bayar"));
            P.Execute("type PinEntry " + pin);
            return P.Execute("tap KIRIM");
        }

        // The home tile opens the services with the app's own entries; a disabled one is refused; the Indosat banner
        // lists its nominals and one of them opens the Pure Data purchase, which takes Indosat numbers only.
        [Fact]
        public void TheHomeTileOpensTheServicesAndTheIndosatOffer()
        {
            var services = OpenServices();
            Assert.Contains("Pulsa dan Paket Data", services);
            Assert.Contains("Indosat Pure DATA", services);
            Assert.Contains("[alert] PPOB: Maaf, layanan yang Anda pilih sedang tidak tersedia", P.Execute("tap Internet"));
            P.Execute("answer OK");

            Assert.Contains("Pure Data 25GB 30 Hari", P.Execute("tap Klik untuk selengkapnya"));
            Assert.Contains("== Indosat Pure Data ==", P.Execute("tap Pure Data 10GB 30 Hari"));
            P.Execute("type Nope " + Reseller);
            Assert.Contains("[alert] KESALAHAN: Paket Indosat Pure Data hanya untuk nomor Indosat", P.Execute("tap Pilih Nominal"));
        }

        // The inquiry refuses a short number and a number the service doesn't know; a customer's bill shows in the
        // popup, and the number is kept for PILIH NOMOR TERSIMPAN.
        [Fact]
        public void ABillInquiryShowsTheCustomersBillAndKeepsTheNumber()
        {
            OpenServices();
            Assert.Contains("PDAM Kota Surabaya", P.Execute("tap PDAM"));
            P.Execute("type InputNumber 12");
            Assert.Contains("[alert] KESALAHAN: Nomor yang anda input tidak benar", P.Execute("tap CEK TAGIHAN"));
            P.Execute("answer OK");
            P.Execute("type InputNumber 5550001");
            Assert.Contains("[alert] KESALAHAN: Nomor pelanggan 5550001 tidak ditemukan", P.Execute("tap CEK TAGIHAN"));
            P.Execute("answer OK");

            P.Execute("tap PDAM Kota Surabaya");
            P.Execute("type InputNumber 7654321");
            var popup = P.Execute("tap CEK TAGIHAN");
            var bill = Phone.Backend.Store.PpobInquiries.Last();
            Assert.Equal("PDAM Kota Surabaya", bill.ProductName);
            Assert.Contains("YULIA SARI", popup);
            Assert.Contains(bill.Period, popup);
            Assert.Contains("IDR " + bill.Price.ToString("#,0").Replace(",", "."), popup);

            P.Execute("tap Batal");
            P.Execute("type InputNumber 1");
            Assert.Contains("YULIA SARI - PDAM", P.Execute("tap PILIH NOMOR TERSIMPAN"));
            Assert.Contains("[Entry InputNumber: 7654321]", P.Execute("tap 7654321"));
        }

        // BAYAR asks for the PIN; a wrong one gets the server's "salah" and another try; the right one pays the bill
        // from the deposit and opens its detail with the PLN token.
        [Fact]
        public void PayingABillTakesThePinAndTheDeposit()
        {
            OpenServices();
            P.Execute("tap PLN Prabayar");
            P.Execute("type InputNumber 32115074109");
            Assert.Contains("ANDI PRATAMA", P.Execute("tap BELI"));
            var before = Budi.Balance;

            Assert.Contains("[alert] KESALAHAN: PIN yang Anda masukkan salah", PayWithPin("111111"));
            Assert.Contains("Masukkan PIN", P.Execute("answer OK"));
            P.Execute("type PinEntry " + Pin);
            Assert.Contains("[alert] Status Transaksi: Berhasil payment Token PLN 20.000", P.Execute("tap KIRIM"));
            var detail = P.Execute("answer OK");

            var tx = Phone.Backend.Store.PpobTransactions.Single();
            Assert.Equal(before - 21530, Budi.Balance);
            Assert.Contains("== Transaksi Detail ==", detail);
            Assert.Contains(tx.Token, detail);
            Assert.Contains("SUCCESS", detail);
        }

        // A short deposit is refused after the PIN, and nothing is taken.
        [Fact]
        public void AShortDepositIsRefused()
        {
            OpenServices();
            lock (Phone.Backend.Store.Sync)
                Budi.Balance = 20000;
            P.Execute("tap PLN Prabayar");
            P.Execute("type InputNumber 32115074109");
            P.Execute("tap BELI");
            Assert.Contains("[alert] KESALAHAN: Saldo deposit Anda tidak mencukupi", PayWithPin(Pin));
            Assert.Equal(20000m, Budi.Balance);
            Assert.Empty(Phone.Backend.Store.PpobTransactions);
        }

        // E-money takes the number from the contacts and a nominal of the chosen wallet; it ends on its own detail page.
        [Fact]
        public void AnEMoneyTopUpTakesAContactAndShowsItsOwnDetail()
        {
            OpenServices();
            P.Execute("tap Uang Elektronik");
            Assert.Contains("[contacts] pick a phone number", P.Execute("tap ic_phonebook.png"));
            Assert.Contains("[Entry InputNumber: 085712345678]", P.Execute("answer +62 857-1234-5678"));
            P.Execute("tap OVO");
            Assert.Contains("[Picker NomSelector: OVO 50.000]", P.Execute("wait 300"));
            P.Execute("pick NomSelector OVO 100.000");
            Assert.Contains("SITI RAHMAWATI", P.Execute("tap BELI"));

            var detail = PayWithPin(Pin);
            Assert.Contains("== Transaksi PPOB ==", detail);
            Assert.Contains("OVO 100.000", detail);
            Assert.Contains("[Button UNDUH STRUK]", detail);
        }

        // Pulsa: the number's operator gives its nominals by category; the chosen one is confirmed, paid with the PIN,
        // and "Detail Transaksi" shows the transaction.
        [Fact]
        public void BuyingPulsaForANumber()
        {
            OpenServices();
            P.Execute("tap Pulsa dan Paket Data");
            Assert.Contains("[Button Pilih Nominal (disabled)]", P.Execute("type Nope 0899"));
            P.Execute("type Nope " + Reseller);
            var nominals = P.Execute("tap Pilih Nominal");
            Assert.Contains("Telkomsel 25.000", nominals);
            Assert.DoesNotContain("Telkomsel Data 5GB", nominals);
            Assert.Contains("Telkomsel Data 5GB 30 Hari", P.Execute("tap PAKET DATA"));
            P.Execute("tap PULSA");

            Assert.Contains("== Konfirmasi Pembelian ==", P.Execute("tap Telkomsel 25.000"));
            Assert.Contains("Masukkan PIN", P.Execute("tap BELI"));
            P.Execute("type PinEntry " + Pin);
            Assert.Contains("[Button Detail Transaksi]", P.Execute("tap KIRIM"));
            Assert.Equal(1250000m - 25100, Budi.Balance);

            var detail = P.Execute("tap Detail Transaksi");
            Assert.Contains("TELKOMSEL", detail);
            Assert.Contains("Telkomsel 25.000", detail);
            Assert.Contains("Serial Number", detail);
        }

        // The history lists this run's transactions for the chosen dates; a row opens its detail, whose receipt is a
        // PDF of the record, and Share sends the receipt image with the options chosen.
        [Fact]
        public void TheHistoryOpensADetailWithItsReceipt()
        {
            OpenServices();
            P.Execute("tap PDAM");
            P.Execute("type InputNumber 1234567");
            P.Execute("tap CEK TAGIHAN");
            PayWithPin(Pin);
            P.Execute("answer OK");
            P.Execute("back");

            Assert.Contains("1234567 - IDR", P.Execute("tap History Pembelian"));
            P.Execute("date DateFrom " + DateTime.Today.AddDays(-10).ToString("yyyy-MM-dd"));
            P.Execute("date DateTo " + DateTime.Today.AddDays(-5).ToString("yyyy-MM-dd"));
            Assert.Contains("TIDAK ADA DATA", P.Execute("wait 1500"));
            P.Execute("date DateTo " + DateTime.Today.ToString("yyyy-MM-dd"));
            Assert.Contains("PDAM Kota Bandung", P.Execute("wait 1500"));

            var detail = P.Execute("tap PDAM Kota Bandung");
            Assert.Contains("HENDRA GUNAWAN", detail);
            P.Execute("tap Download");
            var shared = Regex.Match(P.Execute("tap Share"), @"\[share\] e-Receipt: (\S+\.pdf)");
            Assert.True(shared.Success, P.Screen());
            var pdf = File.ReadAllText(shared.Groups[1].Value);
            Assert.StartsWith("%PDF", pdf);
            Assert.Contains("Customer Name: HENDRA GUNAWAN", pdf);

            P.Execute("back");
            Assert.Contains("Tampilkan profit", P.Execute("tap Share"));
            Assert.Contains("[share] Transaksi PPOB", P.Execute("tap BAGIKAN"));
        }
    }
}
