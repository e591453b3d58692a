/*
 * Runs the device program's assembly under dotnet in a child process with its own data directory,
 * sends the scripted commands and then "quit", and returns stdout followed by stderr; it also
 * gives a loopback port where nothing listens.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace TordaVia.Tests
{
    /// <summary>
    /// Runs the device program (stubs/Device) as its own process, the way the README starts it, feeding it commands
    /// on stdin and returning everything it printed.
    /// </summary>
    static class DeviceProcess
    {
        public static string Run(IDictionary<string, string> environment, params string[] commands)
        {
            var start = new ProcessStartInfo("dotnet", "\"" + typeof(DeviceStandIn.PhoneDriver).Assembly.Location + "\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            // A new directory for each run; a DEVICE_DATA_DIR entry in environment replaces it.
            start.Environment["DEVICE_DATA_DIR"] = Path.Combine(Path.GetTempPath(), "tordavia-test-" + Guid.NewGuid().ToString("N"));
            foreach (var pair in environment)
                start.Environment[pair.Key] = pair.Value;
            using var process = Process.Start(start);
            // Read in the background so that a full stderr pipe can't stall the child while stdout
            // is being read.
            var error = process.StandardError.ReadToEndAsync();
            foreach (var command in commands)
                process.StandardInput.WriteLine(command);
            // Sent last, so the program gets it after every command.
            process.StandardInput.WriteLine("quit");
            var output = process.StandardOutput.ReadToEnd();
            // Waits at most 60 seconds; the collected output is returned either way.
            process.WaitForExit(60000);
            return output + error.Result;
        }

        /// <summary>A loopback address where nothing listens.</summary>
        public static string ClosedAddress()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Port 0 makes the system pick a free port; once the listener stops, nothing listens
            // there.
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return "http://127.0.0.1:" + port;
        }
    }
}
