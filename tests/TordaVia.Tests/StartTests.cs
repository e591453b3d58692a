using System.Collections.Generic;
using Xunit;

namespace TordaVia.Tests
{
    public class StartTests
    {
        // The device starts the head (SplashActivity, then MainActivity loading App) and shows the login page; a login
        // without a phone number gets the app's warning, and with no backend the app's own connection alert.
        [Fact]
        public void TheDeviceOpensTheLoginPageAndLoginWithoutABackendEndsInTheAppsAlert()
        {
            var output = DeviceProcess.Run(
                new Dictionary<string, string> { ["GRASSAPI_URL"] = DeviceProcess.ClosedAddress() },
                "tap MASUK",
                "answer OK",
                "type \"Nomor Telepon\" 081234567890",
                "tap MASUK");

            var parts = output.Split("> tap MASUK");
            Assert.Equal(3, parts.Length);
            Assert.Contains("== Login ==", parts[0]);
            Assert.Contains("[alert] KESALAHAN: Mohon isi Nomor Telepon Anda", parts[1]);
            Assert.Contains("[alert] KESALAHAN: Tidak dapat terhubung ke Internet.", parts[2]);
        }
    }
}
