using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace TordaVia.Tests
{
    public class DepositTests : IDisposable
    {
        const string Reseller = "081234567890";
        static readonly byte[] Photo = { 0xff, 0xd8, 0xff, 0xe0, 1, 2, 3, 4, 0xff, 0xd9 };

        // The camera and the gallery hold this photo during a deposit test.
        public DepositTests()
        {
            var path = Path.Combine(Path.GetTempPath(), "tordavia-bukti-" + Guid.NewGuid().ToString("N") + ".jpg");
            File.WriteAllBytes(path, Photo);
            Environment.SetEnvironmentVariable("DEVICE_PHOTO", path);
        }

        public void Dispose()
        {
            File.Delete(Environment.GetEnvironmentVariable("DEVICE_PHOTO"));
            Environment.SetEnvironmentVariable("DEVICE_PHOTO", null);
            Environment.SetEnvironmentVariable("DEVICE_DENY_PERMISSIONS", null);
        }

        static string OpenDepositTab()
        {
            Phone.SignIn(Reseller);
            Assert.True(Phone.Driver.WaitFor("LIHAT PROMO", TimeSpan.FromSeconds(5)), Phone.Driver.Screen());
            Phone.Driver.Execute("back");
            return Phone.Driver.Execute("tap Deposit");
        }

        static void OpenTopupForm()
        {
            Phone.Driver.Execute("tap Topup");
            Assert.True(Phone.Driver.WaitFor("MANDIRI", TimeSpan.FromSeconds(5)), Phone.Driver.Screen());
        }

        /// <summary>Asks for a top-up on the form and answers Ya; returns the screen and the ticket made.</summary>
        static (string Screen, GrassApi.TicketRecord Ticket) RequestTopup(string bank, string amount)
        {
            OpenTopupForm();
            Phone.Driver.Execute("tap " + bank);
            Phone.Driver.Execute("type EntryNominal " + amount);
            Assert.Contains("[alert] KONFIRMASI", Phone.Driver.Execute("tap LANJUTKAN"));
            var screen = Phone.Driver.Execute("answer Ya");
            Assert.Contains("== Detail Topup ==", screen);
            return (screen, Phone.Backend.Store.Tickets.Last());
        }

        static string Idr(decimal amount) => amount.ToString("N2", new CultureInfo("id-ID"));

        // A top-up to BCA: the form shows the banks with their fees, "Ya" makes a ticket with its unique code, and the
        // detail shows the amount with the code, the fee and the total to transfer.
        [Fact]
        public void ATopupRequestMakesATicketWithItsUniqueCodeAndTotal()
        {
            OpenDepositTab();
            OpenTopupForm();
            var form = Phone.Driver.Execute("tap BCA");
            Assert.Contains("Biaya Layanan IDR 1.500,00", form);
            Assert.Contains("BCA • 650-012-3131", form);
            Assert.Contains("Biaya Layanan: IDR 2.500,00", form);
            Phone.Driver.Execute("type EntryNominal 150000");
            Phone.Driver.Execute("type EditorCatatan dari toko");
            Phone.Driver.Execute("tap LANJUTKAN");
            var detail = Phone.Driver.Execute("answer Ya");

            var ticket = Phone.Backend.Store.Tickets.Single();
            Assert.Equal(150000, ticket.NominalRequest);
            Assert.Equal("dari toko", ticket.Note);
            Assert.InRange(ticket.UniqueCode, 1, 999);
            Assert.Contains("#" + ticket.Id, detail);
            Assert.Contains("waiting-transfer", detail);
            Assert.Contains("Kode Unik: " + ticket.UniqueCode, detail);
            Assert.Contains("Nominal Topup: IDR " + Idr(150000 + ticket.UniqueCode), detail);
            Assert.Contains("IDR " + Idr(152500 + ticket.UniqueCode), detail);
        }

        // The form's checks, in the code's order: digits only, a multiple of Rp 50.000, a bank chosen; "Tidak" sends
        // nothing.
        [Fact]
        public void TheTopupFormRefusesABadAmountAMissingBankAndTidak()
        {
            OpenDepositTab();
            OpenTopupForm();
            var phone = Phone.Driver;
            phone.Execute("type EntryNominal 50.000");
            Assert.Contains("[alert] KESALAHAN: Nominal yang Anda masukan tidak valid", phone.Execute("tap LANJUTKAN"));
            phone.Execute("answer Kembali");
            phone.Execute("type EntryNominal 99999999999999999999");
            Assert.Contains("[alert] KESALAHAN: Nominal yang Anda masukan tidak valid", phone.Execute("tap LANJUTKAN"));
            phone.Execute("answer Kembali");
            phone.Execute("type EntryNominal 120000");
            Assert.Contains("dan kelipatannya", phone.Execute("tap LANJUTKAN"));
            phone.Execute("answer Kembali");
            phone.Execute("type EntryNominal 100000");
            Assert.Contains("[alert] KESALAHAN: Pilih Rekening Tujuan", phone.Execute("tap LANJUTKAN"));
            phone.Execute("answer Kembali");
            phone.Execute("tap BNI");
            Assert.Contains("Rp100.000,00", phone.Execute("tap LANJUTKAN"));
            Assert.Contains("== Topup Saldo ==", phone.Execute("answer Tidak"));
            Assert.Empty(Phone.Backend.Store.Tickets);
        }

        // On the ticket: COPY copies the account number without dashes and the amount; the camera's photo, previewed and
        // sent, is kept on the ticket, which then waits for confirmation in Data Topup.
        [Fact]
        public void TheTransferProofIsUploadedAndTheTicketWaitsForConfirmation()
        {
            OpenDepositTab();
            var (_, ticket) = RequestTopup("MANDIRI", "100000");
            var phone = Phone.Driver;
            Assert.Contains("[clipboard] 1650000313131", phone.Execute("tap COPY"));
            Assert.Contains("[clipboard] " + (100000 + ticket.UniqueCode), phone.Execute("tap CopyNominal"));

            phone.Execute("tap KONFIRMASI TRANSFER");
            var preview = phone.Execute("answer Dari Kamera");
            Assert.Contains("Pertinjau", preview);
            Assert.Contains("[alert] BERHASIL: Konfirmasi Transfer sudah dikirim", phone.Execute("tap Kirim"));
            var list = phone.Execute("answer OK");
            Assert.Contains("== Data Topup ==", list);
            Assert.Contains("waiting-confirmation", list);
            Assert.Equal(Photo, ticket.Proof);
            Assert.Equal("bukti_transfer.jpg", ticket.ProofName);
        }

        // No proof goes out when the camera is refused or the preview is declined (the picked copy is deleted); once
        // the ticket has expired the server refuses the proof with its message.
        [Fact]
        public void NoProofIsSentWithoutCameraOrWhenDeclinedAndAnExpiredTicketIsRefused()
        {
            OpenDepositTab();
            var (_, ticket) = RequestTopup("BNI", "50000");
            var phone = Phone.Driver;

            Environment.SetEnvironmentVariable("DEVICE_DENY_PERMISSIONS", "Camera");
            phone.Execute("tap KONFIRMASI TRANSFER");
            Assert.Contains("[alert] Permissions Denied: Unable to take photos.", phone.Execute("answer Dari Kamera"));
            phone.Execute("answer OK");

            phone.Execute("tap KONFIRMASI TRANSFER");
            Assert.Contains("Pertinjau", phone.Execute("answer Dari Galeri"));
            phone.Execute("tap Batal");
            var cache = Path.Combine(Environment.GetEnvironmentVariable("DEVICE_DATA_DIR"), "cache");
            Assert.Empty(Directory.GetFiles(cache, "IMG_*"));
            Assert.Null(ticket.Proof);

            lock (Phone.Backend.Store.Sync)
                ticket.Expired = DateTimeOffset.Now.AddMinutes(-1);
            phone.Execute("tap KONFIRMASI TRANSFER");
            phone.Execute("answer Dari Galeri");
            Assert.Contains("[alert] KESALAHAN: Tiket sudah kadaluarsa", phone.Execute("tap Kirim"));
            Assert.Equal("waiting-transfer", ticket.Status);
        }

        // Data Topup lists the tickets (by the chosen expiry dates once both are picked); an open ticket's sheet
        // cancels it, and a canceled ticket opens straight to its detail.
        [Fact]
        public void DataTopupListsTicketsByDateAndCancelsAnOpenOne()
        {
            OpenDepositTab();
            var (_, ticket) = RequestTopup("BCA", "200000");
            var phone = Phone.Driver;
            phone.Execute("back");
            phone.Execute("back");
            phone.Execute("tap Data Topup");
            Assert.True(phone.WaitFor("#" + ticket.Id, TimeSpan.FromSeconds(5)), phone.Screen());

            phone.Execute("date DateFrom " + DateTime.Today.AddDays(-10).ToString("yyyy-MM-dd"));
            phone.Execute("date DateTo " + DateTime.Today.AddDays(-9).ToString("yyyy-MM-dd"));
            Assert.True(phone.WaitFor("TIDAK ADA DATA", TimeSpan.FromSeconds(5)), phone.Screen());
            phone.Execute("date DateTo " + ticket.Expired.ToString("yyyy-MM-dd"));
            Assert.True(phone.WaitFor("#" + ticket.Id, TimeSpan.FromSeconds(5)), phone.Screen());

            Assert.Contains("[sheet] Opsi [Detail] [Konfirmasi Transfer] [Batalkan Ticket]", phone.Execute("tap #" + ticket.Id));
            Assert.Contains("[alert] CANCEL TOPUP", phone.Execute("answer Batalkan Ticket"));
            Assert.Contains("[alert] BERHASIL CANCEL", phone.Execute("answer Ya"));
            var after = phone.Execute("answer OK");
            Assert.Contains("cancel", after);
            Assert.Equal("cancel", ticket.Status);

            var detail = phone.Execute("tap #" + ticket.Id);
            Assert.Contains("== Detail Topup ==", detail);
            Assert.DoesNotContain("KONFIRMASI TRANSFER", detail);
        }

        // Once the back office accepts a ticket, the tab's refresh shows the grown balance and the balance book lists
        // the top-up with the balance after it; a VA card copies its number.
        [Fact]
        public void AnAcceptedTopupShowsInTheRefreshedBalanceAndTheBalanceBook()
        {
            OpenDepositTab();
            var (_, ticket) = RequestTopup("BNI", "300000");
            var phone = Phone.Driver;
            phone.Execute("back");
            var tab = phone.Execute("back");
            Assert.Contains("1.250.000", tab);
            Assert.True(Phone.Backend.Store.AcceptTopup(ticket.Id));

            var balance = 1250000 + ticket.Nominal;
            phone.Execute("tap icon_repeat.png");
            Assert.True(phone.WaitFor(Idr(balance), TimeSpan.FromSeconds(5)), phone.Screen());

            Assert.Contains("[clipboard] 9880081234567890", phone.Execute("tap 9880 0812 3456 7890"));
            phone.Execute("answer OK");

            phone.Execute("tap Buku Saldo");
            Assert.True(phone.WaitFor("ticket • " + ticket.Id, TimeSpan.FromSeconds(5)), phone.Screen());
            var book = phone.Screen();
            Assert.Contains("Kredit IDR " + Idr(ticket.Nominal), book);
            Assert.Contains("Saldo IDR " + Idr(balance), book);

            // A refresh that fails stops its spinner too.
            phone.Execute("back");
            Phone.EndSessionElsewhere();
            phone.Execute("tap icon_repeat.png");
            Assert.True(SpinWait.SpinUntil(() => !TordaVia.Views.Dashboard.TabDepositPage.IsRotateAnimationRunning, TimeSpan.FromSeconds(5)));
        }
    }
}
