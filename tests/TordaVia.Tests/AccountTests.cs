using System;
using System.Linq;
using DeviceStandIn;
using GrassApi;
using TordaVia.Services;
using TordaVia.Views;
using Xamarin.Essentials;
using Xunit;

namespace TordaVia.Tests
{
    public class AccountTests
    {
        const string Budi = "081234567890";
        const string Dewi = "081322223333";
        const string Rina = "081399990000";

        static UserRecord User(string phone) => Phone.Backend.Store.Users.Single(u => Store.NormalizePhone(u.MemberPhone) == phone);

        // Signs in, closes the $home campaign and opens a side-menu item.
        static PhoneDriver Open(string phone, string menu)
        {
            Phone.SignIn(phone);
            var p = Phone.Driver;
            Assert.True(p.WaitFor("LIHAT PROMO", TimeSpan.FromSeconds(5)), p.Screen());
            p.Execute("back");
            p.Execute("tap Open Menu");
            Assert.Contains("== " + (menu == "Sub Reseller" ? "Sub Agen" : menu) + " ==", p.Execute("tap " + menu));
            return p;
        }

        static string Pin(PhoneDriver p, string pin)
        {
            p.Execute("type PinEntry " + pin);
            return p.Execute("tap KIRIM");
        }

        // Ubah PIN: the old PIN, then the new one twice; the server takes it.
        [Fact]
        public void ChangePinAsksTheOldPinThenTheNewOneTwice()
        {
            var p = Open(Budi, "Pengaturan");
            Assert.Contains("Masukkan PIN Lama", p.Execute("tap Ubah PIN"));
            Assert.Contains("Masukkan PIN baru", Pin(p, "123456"));
            Assert.Contains("Ulangi PIN baru", Pin(p, "246810"));
            Assert.Contains("[toast] PIN berhasil diubah", Pin(p, "246810"));
            Assert.Equal("246810", User(Budi).Pin);
        }

        // A wrong old PIN gets the server's refusal and ends the dialog; Ubah PIN again with the right one: a repeat that
        // differs is caught before the server, then the new PIN is taken.
        [Fact]
        public void AWrongOldPinIsRefusedAndADifferentRepeatIsCaught()
        {
            var p = Open(Budi, "Pengaturan");
            p.Execute("tap Ubah PIN");
            Pin(p, "111111");
            Pin(p, "246810");
            Assert.Contains("[alert] KESALAHAN: PIN lama salah", Pin(p, "246810"));
            Assert.DoesNotContain("PinEntry", p.Execute("answer OK"));
            Assert.Equal("123456", User(Budi).Pin);

            p.Execute("tap Ubah PIN");
            Pin(p, "123456");
            Pin(p, "222222");
            Assert.Contains("PIN tidak sama", Pin(p, "333333"));
            Pin(p, "246810");
            Assert.Contains("[toast] PIN berhasil diubah", Pin(p, "246810"));
            Assert.Equal("246810", User(Budi).Pin);
        }

        // Reset PIN sets a new PIN without the old one; Ubah PIN then takes it as the old PIN.
        [Fact]
        public void ResetPinSetsANewPinThatChangePinThenTakes()
        {
            var p = Open(Budi, "Pengaturan");
            Assert.Contains("Reset PIN", p.Execute("tap Reset PIN"));
            Pin(p, "975310");
            Assert.Contains("[toast] PIN berhasil direset", Pin(p, "975310"));
            p.Execute("tap Ubah PIN");
            Pin(p, "975310");
            Pin(p, "864200");
            Assert.Contains("[toast] PIN berhasil diubah", Pin(p, "864200"));
        }

        // Reset Password: the prompt, the OTP sent (403) and its code, then the server's message; the password changed.
        // The web portal it is for opens in the browser.
        [Fact]
        public void ResetPasswordTakesTheOtpSentToThePhone()
        {
            var p = Open(Budi, "Pengaturan");
            Assert.Contains("[link] https://web-portal.example", p.Execute("tap web-portal.example"));
            Assert.Contains("[prompt] Reset Password", p.Execute("tap Reset Password Web GRASS"));
            Assert.Contains("[Entry OtpEntry: (Kode OTP)]", p.Execute("answer Kirim Rahasia#2024"));
            p.Execute("type OtpEntry " + Phone.Backend.LastOtp(Budi));
            Assert.Contains("[alert] Berhasil: Password berhasil direset", p.Execute("tap KIRIM"));
            Assert.Equal("Rahasia#2024", User(Budi).Password);
        }

        // A weak password gets the server's rule; once the countdown ran out KIRIM ULANG sends a new code; BATAL asks
        // before closing.
        [Fact]
        public void ResetPasswordRefusesAWeakPasswordResendsAndCancels()
        {
            var p = Open(Budi, "Pengaturan");
            p.Execute("tap Reset Password Web GRASS");
            Assert.Contains("[alert] KESALAHAN: Password min. 8 karakter", p.Execute("answer Kirim rahasia"));
            p.Execute("answer OK");
            Phone.Backend.Store.OtpLifetime = TimeSpan.FromSeconds(1);
            p.Execute("tap Reset Password Web GRASS");
            p.Execute("answer Kirim Rahasia#2024");
            var first = Phone.Backend.LastOtp(Budi);
            p.Execute("wait 1500");
            p.Execute("tap KIRIM ULANG");
            Assert.NotEqual(first, Phone.Backend.LastOtp(Budi));
            Assert.Contains("[alert] Konfirmasi Batal", p.Execute("tap BATAL"));
            Assert.DoesNotContain("OtpEntry", p.Execute("answer Ya"));
            Assert.Equal("rahasia123", User(Budi).Password);
        }

        // Three wrong codes end with 499: the page then refuses the reset itself.
        [Fact]
        public void WrongCodesEndInARefusalAndTheResetIsNoLongerAllowed()
        {
            try
            {
                var p = Open(Budi, "Pengaturan");
                p.Execute("tap Reset Password Web GRASS");
                p.Execute("answer Kirim Rahasia#2024");
                for (int i = 0; i < 2; i++)
                {
                    p.Execute("type OtpEntry 000000");
                    Assert.Contains("[alert] KESALAHAN: Kode OTP salah", p.Execute("tap KIRIM"));
                    p.Execute("answer OK");
                }
                p.Execute("type OtpEntry 000000");
                Assert.Contains("[alert] KESALAHAN: Terlalu banyak kode OTP salah", p.Execute("tap KIRIM"));
                p.Execute("answer OK");
                Assert.Contains("Anda tidak diperkenankan mereset password", p.Execute("tap Reset Password Web GRASS"));
            }
            finally
            {
                SettingsPage.CanResetPassword = true;
            }
        }

        // Ganti Nomor HP: the PIN (405), the new number, the OTP sent to it (403); the next sign-in uses the new number.
        [Fact]
        public void ChangePhoneTakesThePinTheNumberAndItsOtp()
        {
            var p = Open(Budi, "Pengaturan");
            Assert.Contains("[Entry PinEntry: (PIN)]", p.Execute("tap Ganti Nomor HP"));
            Assert.Contains("PIN salah", Pin(p, "999999"));
            Assert.Contains("[prompt] Ganti Nomor", Pin(p, "123456"));
            p.Execute("answer Kirim 081355556666");
            p.Execute("type OtpEntry " + Phone.Backend.LastOtp("081355556666"));
            Assert.Contains("[alert] Berhasil: Nomor telepon berhasil diganti", p.Execute("tap KIRIM"));
            p.Execute("answer OK");

            Constants.ClearLogin();
            Phone.Start(keepBackend: true);
            p.Execute("type \"Nomor Telepon\" 081355556666");
            p.Execute("tap MASUK");
            Assert.True(p.WaitFor("Tabs:", TimeSpan.FromSeconds(10)), p.Screen());
            Assert.Equal("budisantoso", Constants.Me.Username);
        }

        // Without a PIN the change asks to set one first (404); a number already in use is refused.
        [Fact]
        public void ChangePhoneAsksForAPinFirstAndRefusesANumberInUse()
        {
            var p = Open(Budi, "Pengaturan");
            lock (Phone.Backend.Store.Sync)
                User(Budi).Pin = null;
            Assert.Contains("[alert] PIN Belum diatur", p.Execute("tap Ganti Nomor HP"));
            Assert.Contains("Atur PIN", p.Execute("answer ATUR PIN"));
            Pin(p, "123456");
            Assert.Contains("[toast] PIN berhasil disimpan", Pin(p, "123456"));
            p.Execute("tap Ganti Nomor HP");
            Pin(p, "123456");
            Assert.Contains("[alert] KESALAHAN: Nomor telepon sudah terdaftar", p.Execute("answer Kirim " + Dewi));
        }

        // The fingerprint switch checks the PIN on the server and keeps it encrypted; off removes it; a wrong PIN
        // keeps it off.
        [Fact]
        public void FingerprintKeepsTheCheckedPinAndOffRemovesIt()
        {
            var p = Open(Budi, "Pengaturan");
            p.Execute("tap Aktifkan Fingerprint");
            Assert.Contains("Konfirmasi PIN", p.Execute("answer Ya"));
            Assert.Contains("[alert] KESALAHAN: PIN Salah", Pin(p, "999999"));
            p.Execute("answer OK");
            Assert.False(Preferences.ContainsKey("sec_fp"));

            p.Execute("tap Aktifkan Fingerprint");
            p.Execute("answer Ya");
            Assert.Contains("[alert] BERHASIL", Pin(p, "123456"));
            Assert.Contains("Matikan Fingerprint", p.Execute("answer OK"));
            Assert.NotEqual("123456", Preferences.Get("sec_fp", "123456"));
            Assert.False(Preferences.ContainsKey("anuu"));

            p.Execute("tap Matikan Fingerprint");
            Assert.Contains("Aktifkan Fingerprint", p.Execute("answer Ya"));
            Assert.False(Preferences.ContainsKey("sec_fp"));
        }

        // A phone without a fingerprint sensor shows no fingerprint row.
        [Fact]
        public void APhoneWithoutASensorHasNoFingerprintRow()
        {
            try
            {
                Environment.SetEnvironmentVariable("DEVICE_FINGERPRINT", "none");
                var screen = Open(Budi, "Pengaturan").Execute("show");
                Assert.Contains("Reset PIN", screen);
                Assert.DoesNotContain("Fingerprint", screen);
            }
            finally
            {
                Environment.SetEnvironmentVariable("DEVICE_FINGERPRINT", null);
            }
        }

        // Profil Saya shows the user; Ubah edits name, birth date, the address through the location selector and its
        // detail; the profile shows what was saved, also after the home balance refresh.
        [Fact]
        public void TheProfileIsEditedAndShowsTheSavedValues()
        {
            var p = Open(Budi, "Profil Saya");
            Assert.Contains("Menteng, Jakarta Pusat, DKI Jakarta", p.Execute("show"));
            Assert.Contains("[Date 1982-08-17]", p.Execute("tap Ubah"));
            p.Execute("type Nama Budi Santoso Putra");
            p.Execute("date PersonalBorn 1983-01-02");
            Assert.Contains("== Pilih Provinsi ==", p.Execute("tap Menteng, Jakarta Pusat, DKI Jakarta"));
            p.Execute("tap Jawa Barat");
            p.Execute("tap Bandung");
            Assert.Contains("Sukajadi, Bandung, Jawa Barat", p.Execute("tap Sukajadi"));
            p.Execute("type \"Detail Alamat\" Jl. Setiabudi No. 5");
            Assert.Contains("[alert] BERHASIL: Profil berhasil diperbarui", p.Execute("tap SIMPAN"));
            var profile = p.Execute("answer OK");
            Assert.Contains("== Profil Saya ==", profile);
            Assert.Contains("Budi Santoso Putra", profile);
            Assert.Contains("02 January 1983", profile);
            Assert.Contains("Jl. Setiabudi No. 5", profile);
            Assert.Contains("Sukajadi, Bandung, Jawa Barat", profile);
            Assert.Equal("1983-01-02", User(Budi).BirthDate);
            Assert.Equal("Bandung", User(Budi).Address["city"].ToString());

            // The home balance refresh keeps it.
            p.Execute("back");
            p.Execute("tap icon_repeat.png");
            p.Execute("wait 1500");
            p.Execute("tap Open Menu");
            Assert.Contains("Jl. Setiabudi No. 5", p.Execute("tap Profil Saya"));
        }

        [Fact]
        public void AProfileWithoutANameGetsTheServersMessage()
        {
            var p = Open(Budi, "Profil Saya");
            p.Execute("tap Ubah");
            p.Execute("type Nama  ");
            Assert.Contains("[alert] KESALAHAN: Nama wajib diisi", p.Execute("tap SIMPAN"));
        }

        // An associate's Associate tab opens the associate browser and goes back to Home; a sub-reseller's says it is
        // not available.
        [Fact]
        public void TheAssociateTabOpensTheBrowserForAnAssociateOnly()
        {
            Phone.SignIn(Dewi);
            var p = Phone.Driver;
            Assert.True(p.WaitFor("LIHAT PROMO", TimeSpan.FromSeconds(5)), p.Screen());
            p.Execute("back");
            Assert.Contains("== Associate ==", p.Execute("tap Associate"));
            p.Execute("wait 600");
            Assert.Contains("[*Home*]", p.Execute("back"));

            Phone.SignIn(Rina);
            Assert.True(p.WaitFor("LIHAT PROMO", TimeSpan.FromSeconds(5)), p.Screen());
            p.Execute("back");
            Assert.Contains("TIDAK TERSEDIA UNTUK TIPE AKUN ANDA", p.Execute("tap Associate"));
        }

        // The side menu offers Upgrade Member to a user whose login says it may upgrade (Dewi).
        static PhoneDriver OpenUpgrade()
        {
            Phone.SignIn(Dewi);
            var p = Phone.Driver;
            Assert.True(p.WaitFor("LIHAT PROMO", TimeSpan.FromSeconds(5)), p.Screen());
            p.Execute("back");
            p.Execute("tap Open Menu");
            return p;
        }

        // Upgrade Member lists the levels above the user's own; a level chosen goes on to the checkout with the level.
        [Fact]
        public void UpgradeListsTheHigherLevelsAndGoesOnToTheCheckout()
        {
            var levels = OpenUpgrade().Execute("tap Upgrade Member");
            Assert.Contains("== Upgrade Level ==", levels);
            Assert.DoesNotContain("SLV", levels);
            Assert.Contains("IDR 750.000", levels);
            Assert.Contains("• Data Upgrade", Phone.Driver.Execute("tap PLT"));
        }

        [Fact]
        public void TheTopLevelGetsTheServersMessage()
        {
            var p = OpenUpgrade();
            lock (Phone.Backend.Store.Sync)
                User(Dewi).Role = "plt";
            Assert.Contains("[alert] KESALAHAN: Anda sudah berada di level member tertinggi", p.Execute("tap Upgrade Member"));
        }

        // Sub Reseller lists the user's sub-agents as the rows show them, with their initials; a user without any is told
        // so.
        [Fact]
        public void SubResellerListsTheSubAgentsOrSaysThereAreNone()
        {
            var list = Open(Budi, "Sub Reseller").Execute("show");
            Assert.Contains("RW", list);
            Assert.Contains("Rina Wati", list);
            Assert.Contains("sitirahma", list);
            Assert.Contains("085712345678", list);
            Assert.DoesNotContain("Belum ada sub agen", list);

            // A one-word name of one letter gives that letter.
            Phone.Backend.Store.Users.Single(u => u.Username == "rinawati").Name = "R";
            var p = Phone.Driver;
            p.Execute("back");
            p.Execute("tap Open Menu");
            list = p.Execute("tap Sub Reseller");
            Assert.Contains("sitirahma", list);
            Assert.DoesNotContain("Rina Wati", list);

            Assert.Contains("Belum ada sub agen", Open(Dewi, "Sub Reseller").Execute("show"));
        }
    }
}
