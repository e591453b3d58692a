// Stand-in for Plugin.Fingerprint (CrossFingerprint in Plugin.Fingerprint; the configuration, result and enums
// in Plugin.Fingerprint.Abstractions). This device has no fingerprint sensor: nothing is available and
// authentication never succeeds.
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
        public static IFingerprint Current { get; } = new NoSensor();

        private class NoSensor : IFingerprint
        {
            public Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false)
            {
                return Task.FromResult(false);
            }

            public Task<FingerprintAvailability> GetAvailabilityAsync(bool allowAlternativeAuthentication = false)
            {
                return Task.FromResult(FingerprintAvailability.NoSensor);
            }

            public Task<AuthenticationType> GetAuthenticationTypeAsync()
            {
                return Task.FromResult(AuthenticationType.None);
            }

            public Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig)
            {
                return Task.FromResult(new FingerprintAuthenticationResult { Authenticated = false });
            }
        }
    }
}
