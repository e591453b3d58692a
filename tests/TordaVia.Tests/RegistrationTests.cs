/*
 * Drives the app's sign-up page through the phone driver. A shared helper fills the registration
 * form with a given referral code and confirms the alert. One test then types the OTP the backend
 * recorded for that phone number and expects the dashboard; the other expects an alert refusing
 * the unknown referral.
 */
using System;
using Xunit;

namespace TordaVia.Tests
{
    public class RegistrationTests
    {
        /// <summary>
        /// Returns the screen after the confirmation is answered "Ya", so callers assert on what
        /// follows: the OTP dialog or an error alert.
        /// </summary>
        static string Register(string referral)
        {
            Assert.Contains("== Daftar ==", Phone.Start() + Phone.Driver.Execute("tap DAFTAR"));
            var phone = Phone.Driver;
            phone.Execute("type \"Nama Lengkap\" Andi Wijaya");
            phone.Execute("type Email andi@contoh.id");
            phone.Execute("type \"Nomor Telepon\" 081311112222");
            phone.Execute("type Password andi12345");
            phone.Execute("type Referral " + referral);
            Assert.Contains("[alert] REGISTRASI", phone.Execute("tap DAFTAR"));
            return phone.Execute("answer Ya");
        }

        // The sign-up asks for the OTP sent to the phone in the OTP dialog, then lands on the dashboard signed in.
        [Fact]
        public void AFreeUserSignsUpWithTheOtpAndLandsOnTheDashboard()
        {
            Assert.Contains("Registrasi memerlukan OTP", Register("budisantoso"));
            var phone = Phone.Driver;
            // The OTP is looked up by the same phone number Register types, so the two strings
            // must stay equal.
            phone.Execute("type OtpEntry " + Phone.Backend.LastOtp("081311112222"));
            phone.Execute("tap KIRIM");
            Assert.True(phone.WaitFor("Tabs:", TimeSpan.FromSeconds(10)), phone.Screen());
            Assert.Equal("andi@contoh.id", Services.Constants.Me.Email);
        }

        [Fact]
        public void AnUnknownReferralGetsTheServersMessage()
        {
            Assert.Contains("[alert] KESALAHAN: Kode referral tidak ditemukan", Register("bukanmember"));
            Phone.Driver.Execute("answer OK");
        }
    }
}
