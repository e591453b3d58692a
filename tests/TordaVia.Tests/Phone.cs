using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using DeviceStandIn;
using TordaVia.Services;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TordaVia.Tests
{
    /// <summary>
    /// The in-process phone and backend stand-in shared by the tests (one phone per process). Each Start launches the app
    /// again, on a fresh backend (its seed data) unless keepBackend; without keepData the phone's data is wiped first, so
    /// no login is stored. The phone's location is on.
    /// </summary>
    static class Phone
    {
        static readonly object Gate = new object();
        static readonly string DataDir = Path.Combine(Path.GetTempPath(), "tordavia-tests-" + Guid.NewGuid().ToString("N"));
        static string _url;
        static PhoneDriver _driver;

        public static GrassApi.Server Backend { get; private set; }

        public static PhoneDriver Driver => _driver;

        public static string Start(bool keepData = false, bool keepBackend = false)
        {
            lock (Gate)
            {
                if (_driver == null)
                {
                    var listener = new TcpListener(IPAddress.Loopback, 0);
                    listener.Start();
                    _url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
                    listener.Stop();
                    Environment.SetEnvironmentVariable("GRASSAPI_URL", _url);
                    Environment.SetEnvironmentVariable("DEVICE_DATA_DIR", DataDir);
                    Environment.SetEnvironmentVariable("DEVICE_LOCATION", "-6.2,106.8");
                    _driver = new PhoneDriver();
                }
                if (Backend == null || !keepBackend)
                {
                    Backend?.StopAsync().GetAwaiter().GetResult();
                    Backend = GrassApi.Server.StartAsync(_url).GetAwaiter().GetResult();
                }
                // One process for the whole run: the device stops an earlier app's timers, but the hotel countdown's
                // static flag would stay raised (no new countdown would start); a new process starts with it lowered.
                TordaVia.ViewModels.Hotel.HotelDetailPageViewModel.IsTimerRunning = false;
                if (!keepData)
                {
                    Directory.CreateDirectory(DataDir);
                    File.Delete(Path.Combine(DataDir, "preferences.json"));
                    Constants.ClearLogin();
                }
                return _driver.Start();
            }
        }

        /// <summary>Starts the app and signs in with a phone number whose user needs no OTP; returns once the dashboard shows.</summary>
        public static void SignIn(string phoneNumber)
        {
            Start();
            Driver.Execute("type \"Nomor Telepon\" " + phoneNumber);
            Driver.Execute("tap MASUK");
            Assert.True(Driver.WaitFor("Tabs:", TimeSpan.FromSeconds(10)), Driver.Screen());
        }

        /// <summary>Refreshes the phone's session from elsewhere, so the access token the app holds is refused.</summary>
        public static void EndSessionElsewhere()
        {
            using var client = new System.Net.Http.HttpClient();
            var body = "{\"grant_type\":\"refresh_token\",\"refresh_token\":\"" + Constants.RefreshToken + "\"}";
            client.PostAsync(Backend.ApiUrl + "/refresh_token", new System.Net.Http.StringContent(body, System.Text.Encoding.UTF8, "application/json")).GetAwaiter().GetResult().EnsureSuccessStatusCode();
        }
    }
}
