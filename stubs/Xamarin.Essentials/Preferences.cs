// Stand-in for Xamarin.Essentials.Preferences: the app's preferences kept in preferences.json in the device's
// data folder (environment variable DEVICE_DATA_DIR, default a folder under the temp directory), so they
// outlast a restart of the app as on a phone.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Keeps each preference as a string in a JSON file in the device data folder, reading the
    /// whole file on every call and rewriting it on every change under a lock; SecureStorage reuses
    /// Load and Save with its own file name.
    /// </summary>
    public static class Preferences
    {
        private static readonly object Gate = new object();

        internal static string DataDirectory => Environment.GetEnvironmentVariable("DEVICE_DATA_DIR") ?? Path.Combine(Path.GetTempPath(), "tordavia-device");

        public static bool ContainsKey(string key)
        {
            lock (Gate)
            {
                return Load().ContainsKey(key);
            }
        }

        public static string Get(string key, string defaultValue)
        {
            lock (Gate)
            {
                return Load().TryGetValue(key, out var value) ? value : defaultValue;
            }
        }

        public static void Set(string key, string value)
        {
            lock (Gate)
            {
                var values = Load();
                if (value == null)
                {
                    values.Remove(key);
                }
                else
                {
                    values[key] = value;
                }
                Save(values);
            }
        }

        public static void Set(string key, bool value)
        {
            Set(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static void Set(string key, double value)
        {
            Set(key, value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static void Remove(string key)
        {
            lock (Gate)
            {
                var values = Load();
                if (values.Remove(key))
                {
                    Save(values);
                }
            }
        }

        internal static Dictionary<string, string> Load(string file = "preferences.json")
        {
            var path = Path.Combine(DataDirectory, file);
            return File.Exists(path)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                : new Dictionary<string, string>();
        }

        internal static void Save(Dictionary<string, string> values, string file = "preferences.json")
        {
            Directory.CreateDirectory(DataDirectory);
            File.WriteAllText(Path.Combine(DataDirectory, file), JsonSerializer.Serialize(values));
        }
    }
}
