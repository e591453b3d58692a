// Stand-in for Plugin.Fingerprint (CrossFingerprint in Plugin.Fingerprint; the configuration, result and enums
// in Plugin.Fingerprint.Abstractions). The phone has a fingerprint sensor with a finger enrolled, which the user lays
// on it when asked, unless the device setting DEVICE_FINGERPRINT is "none": then there is no sensor, nothing is
// available and authentication never succeeds.
using System;
using System.Threading.Tasks;
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint.Abstractions
{
    public enum FingerprintAvailability
    {
        Available,
        NoSensor,
        NoFingerprint
    }

    public enum AuthenticationType
    {
        None,
        Fingerprint,
        Face
    }

    public class AuthenticationRequestConfiguration
    {
        public AuthenticationRequestConfiguration(string title, string reason)
        {
            Title = title;
            Reason = reason;
        }

        public string Title { get; }

        public string Reason { get; }
    }

    public class FingerprintAuthenticationResult
    {
        public bool Authenticated { get; set; }
    }

    public interface IFingerprint
    {
        Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false);

        Task<FingerprintAvailability> GetAvailabilityAsync(bool allowAlternativeAuthentication = false);

        Task<AuthenticationType> GetAuthenticationTypeAsync();

        Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig);
    }
}

namespace Plugin.Fingerprint
{
    public static class CrossFingerprint
    {
        public static IFingerprint Current { get; } = new Sensor();

        private class Sensor : IFingerprint
        {
            // Read at each call, so a test can change the setting between starts.
            private static bool Present => !string.Equals(Environment.GetEnvironmentVariable("DEVICE_FINGERPRINT"), "none", StringComparison.OrdinalIgnoreCase);

            public Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false)
            {
                return Task.FromResult(Present);
            }

            public Task<FingerprintAvailability> GetAvailabilityAsync(bool allowAlternativeAuthentication = false)
            {
                return Task.FromResult(Present ? FingerprintAvailability.Available : FingerprintAvailability.NoSensor);
            }

            public Task<AuthenticationType> GetAuthenticationTypeAsync()
            {
                return Task.FromResult(Present ? AuthenticationType.Fingerprint : AuthenticationType.None);
            }

            public Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig)
            {
                return Task.FromResult(new FingerprintAuthenticationResult { Authenticated = Present });
            }
        }
    }
}
