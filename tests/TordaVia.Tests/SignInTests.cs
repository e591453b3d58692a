using System;
using Xunit;

namespace TordaVia.Tests
{
    public class SignInTests
    {
        /// <summary>
        /// The number whose codes LastOtp returns; the unknown-phone test deliberately uses a
        /// different one.
        /// </summary>
        const string Siti = "085712345678";

        // Sign-in on a new device up to the 403 OTP step: 401 channel → 402 username and password → 403.
        static string ToOtpStep(string password, double otpMinutes = 3)
        {
            Assert.Contains("== Login ==", Phone.Start());
            // Set before the credentials are sent, so the code issued at the 403 step gets this
            // lifetime.
            Phone.Backend.Store.OtpLifetime = TimeSpan.FromMinutes(otpMinutes);
            var phone = Phone.Driver;
            phone.Execute("type \"Nomor Telepon\" " + Siti);
            Assert.Contains("[Radio WhatsApp]", phone.Execute("tap MASUK"));
            phone.Execute("tap WhatsApp");
            Assert.Contains("Masukkan username dan password", phone.Execute("tap KIRIM"));
            // Dismisses the channel message before the credential fields are typed into.
            phone.Execute("answer OK");
            phone.Execute("type inpuser sitirahma");
            phone.Execute("type inppass " + password);
            return phone.Execute("tap KIRIM");
        }

        [Fact]
        public void ANewDeviceSignsInWithChannelCredentialsAndOtp()
        {
            Assert.Contains("Kode OTP telah dikirim melalui WhatsApp", ToOtpStep("siti2024"));
            var phone = Phone.Driver;
            phone.Execute("type otpinput " + Phone.Backend.LastOtp(Siti));
            var screen = phone.Execute("tap KIRIM");
            // The screen text is the failure message, so a timeout shows what was on the phone
            // instead.
            Assert.True(phone.WaitFor("Tabs:", TimeSpan.FromSeconds(10)), screen + phone.Screen());
        }

        [Fact]
        public void AWrongPasswordGetsTheServersMessage()
        {
            Assert.Contains("[alert] KESALAHAN: Username atau password salah", ToOtpStep("salah123"));
        }

        [Fact]
        public void AnUnknownPhoneGetsTheServersMessage()
        {
            Phone.Start();
            Phone.Driver.Execute("type \"Nomor Telepon\" 089900001111");
            Assert.Contains("[alert] KESALAHAN: Nomor telepon tidak terdaftar", Phone.Driver.Execute("tap MASUK"));
        }

        // /home asks a user without a PIN to set one: the PIN dialog takes it twice and the server keeps it.
        [Fact]
        public void TheDashboardAsksForAPinAndTheDialogSetsIt()
        {
            // Runs a whole sign-in first, leaving the phone on the dashboard that raises the PIN
            // warning.
            ANewDeviceSignsInWithChannelCredentialsAndOtp();
            var phone = Phone.Driver;
            Assert.True(phone.WaitFor("[alert] PERINGATAN", TimeSpan.FromSeconds(5)), phone.Screen());
            Assert.Contains("Atur PIN", phone.Execute("answer ATUR PIN"));
            phone.Execute("type PinEntry 246810");
            Assert.Contains("Ulangi PIN baru", phone.Execute("tap KIRIM"));
            phone.Execute("type PinEntry 246810");
            Assert.Contains("[toast] PIN berhasil disimpan", phone.Execute("tap KIRIM"));
        }

        // An expired code gets the server's message; KIRIM ULANG, open once the countdown ran out, sends a new one.
        [Fact]
        public void AnExpiredOtpIsResentAndTheNewOneSignsIn()
        {
            // 2 / 60.0 minutes is a two-second lifetime, so the 2500 ms wait that follows outlasts
            // it.
            ToOtpStep("siti2024", otpMinutes: 2 / 60.0);
            var phone = Phone.Driver;
            var code = Phone.Backend.LastOtp(Siti);
            phone.Execute("wait 2500");
            phone.Execute("type otpinput " + code);
            Assert.Contains("Kode OTP sudah kedaluwarsa", phone.Execute("tap KIRIM"));
            phone.Execute("answer OK");
            // Restored before the resend so the new code gets three minutes rather than expiring
            // like the first.
            Phone.Backend.Store.OtpLifetime = TimeSpan.FromMinutes(3);
            Assert.Contains("[sheet] Pilih Metode OTP", phone.Execute("tap KIRIM ULANG"));
            Assert.Contains("melalui SMS", phone.Execute("answer SMS"));
            Assert.NotEqual(code, Phone.Backend.LastOtp(Siti));
            phone.Execute("type otpinput " + Phone.Backend.LastOtp(Siti));
            phone.Execute("tap KIRIM");
            Assert.True(phone.WaitFor("Tabs:", TimeSpan.FromSeconds(10)), phone.Screen());
        }
    }
}
