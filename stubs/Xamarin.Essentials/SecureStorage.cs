// Stand-in for Xamarin.Essentials.SecureStorage: on a phone its values are sealed with a key of the Android
// Keystore, out of reach of whoever reads the app's preferences; here they are kept apart from those, in
// securestorage.json in the device's data folder.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        private const string FileName = "securestorage.json";
        private static readonly object Gate = new object();

        public static Task<string> GetAsync(string key)
        {
            lock (Gate)
            {
                return Task.FromResult(Preferences.Load(FileName).TryGetValue(key, out var value) ? value : null);
            }
        }

        public static Task SetAsync(string key, string value)
        {
            lock (Gate)
            {
                var values = Preferences.Load(FileName);
                values[key] = value;
                Preferences.Save(values, FileName);
            }
            return Task.CompletedTask;
        }
    }
}
