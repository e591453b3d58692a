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
    /// The in-process phone and backend stand-in shared by the tests (one phone per process). Each Start gives a fresh
    /// backend (its seed data) and launches the app again; without keepData the phone's data is wiped first, so no login
    /// is stored.
    /// </summary>
    static class Phone
    {
        static readonly object Gate = new object();
        static readonly string DataDir = Path.Combine(Path.GetTempPath(), "tordavia-tests-" + Guid.NewGuid().ToString("N"));
        static string _url;
        static PhoneDriver _driver;

        public static GrassApi.Server Backend { get; private set; }

        public static PhoneDriver Driver => _driver;

        public static string Start(bool keepData = false)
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
                    _driver = new PhoneDriver();
                }
                Backend?.StopAsync().GetAwaiter().GetResult();
                Backend = GrassApi.Server.StartAsync(_url).GetAwaiter().GetResult();
                if (!keepData)
                {
                    Directory.CreateDirectory(DataDir);
                    File.Delete(Path.Combine(DataDir, "preferences.json"));
                    Constants.ClearLogin();
                }
                return _driver.Start();
            }
        }
    }
}
