// Stand-in for the Microsoft.AppCenter SDK (AppCenter and CustomProperties in Microsoft.AppCenter, Analytics in
// Microsoft.AppCenter.Analytics, Crashes in Microsoft.AppCenter.Crashes). Nothing is sent anywhere: the user
// id, the custom properties, the events and the reported errors are kept in memory for the run, and the
// install id is one Guid made for the run.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.AppCenter
{
    public class CustomProperties
    {
        public Dictionary<string, object> Properties { get; } = new Dictionary<string, object>();

        public CustomProperties Set(string key, string value)
        {
            Properties[key] = value;
            return this;
        }

        public CustomProperties Set(string key, int value)
        {
            Properties[key] = value;
            return this;
        }
    }

    public static class AppCenter
    {
        private static readonly Guid InstallId = Guid.NewGuid();

        public static string UserId { get; private set; }

        public static CustomProperties CustomProperties { get; private set; }

        public static void SetUserId(string userId)
        {
            UserId = userId;
        }

        public static Task<Guid?> GetInstallIdAsync()
        {
            return Task.FromResult<Guid?>(InstallId);
        }

        public static void SetCustomProperties(CustomProperties customProperties)
        {
            CustomProperties = customProperties;
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static List<KeyValuePair<string, IDictionary<string, string>>> Events { get; } = new List<KeyValuePair<string, IDictionary<string, string>>>();

        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            lock (Events)
            {
                Events.Add(new KeyValuePair<string, IDictionary<string, string>>(name, properties));
            }
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static List<KeyValuePair<Exception, IDictionary<string, string>>> Errors { get; } = new List<KeyValuePair<Exception, IDictionary<string, string>>>();

        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            lock (Errors)
            {
                Errors.Add(new KeyValuePair<Exception, IDictionary<string, string>>(exception, properties));
            }
        }
    }
}
