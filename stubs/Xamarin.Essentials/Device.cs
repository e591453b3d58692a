// Stand-in for the Xamarin.Essentials device APIs TordaVia calls: DeviceInfo, DeviceDisplay, Geolocation,
// Geocoding, Permissions, Clipboard, PhoneDialer, Launcher, Browser and Share, with their data types and
// exceptions. The device plays a phone: its location comes from the environment variable DEVICE_LOCATION
// ("lat,lng"; unset means location is off), its locality from DEVICE_LOCALITY, and a permission is granted unless
// DEVICE_DENY_PERMISSIONS names it. What would open another app or system screen is told to the device as a
// line ("[dial] ...", "[link] ...", "[share] ...", "[clipboard] ...").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Answers device queries from fixed values, environment variables or in-memory state, and
    /// reports outward actions as text lines sent through MessagingCenter under the message name
    /// "DeviceScreen".
    /// </summary>
    internal static class DeviceScreen
    {
        private static readonly object Sender = new object();

        internal static void Show(string line)
        {
            MessagingCenter.Send<object, string>(Sender, "DeviceScreen", line);
        }
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException(string message) : base(message)
        {
        }
    }

    public class FeatureNotEnabledException : InvalidOperationException
    {
        public FeatureNotEnabledException(string message) : base(message)
        {
        }
    }

    public class PermissionException : UnauthorizedAccessException
    {
        public PermissionException(string message) : base(message)
        {
        }
    }

    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        private readonly string _name;

        private DevicePlatform(string name)
        {
            _name = name;
        }

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public bool Equals(DevicePlatform other) => _name == other._name;

        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);

        public override int GetHashCode() => _name?.GetHashCode() ?? 0;

        public override string ToString() => _name ?? "";

        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);

        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }

    public static class DeviceInfo
    {
        public static string Manufacturer => "Generic";

        public static string Model => "Android Device";

        public static string VersionString => "10";

        public static DevicePlatform Platform => DevicePlatform.Android;
    }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density)
        {
            Width = width;
            Height = height;
            Density = density;
        }

        /// <summary>Width in pixels.</summary>
        public double Width { get; }

        /// <summary>Height in pixels.</summary>
        public double Height { get; }

        /// <summary>Pixels per layout unit.</summary>
        public double Density { get; }
    }

    public static class DeviceDisplay
    {
        /// <summary>
        /// A fixed 1080 by 1920 screen at density 3, unlike Xamarin.Essentials, which reads the
        /// phone's actual display.
        /// </summary>
        public static DisplayInfo MainDisplayInfo => new DisplayInfo(1080, 1920, 3);
    }

    public enum GeolocationAccuracy
    {
        Default,
        Medium
    }

    public class GeolocationRequest
    {
        public GeolocationRequest()
        {
        }

        public GeolocationRequest(GeolocationAccuracy accuracy)
        {
            DesiredAccuracy = accuracy;
        }

        public GeolocationAccuracy DesiredAccuracy { get; set; }
    }

    public class Location
    {
        public Location()
        {
        }

        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }

    public static class Geolocation
    {
        public static Task<Location> GetLocationAsync(GeolocationRequest request)
        {
            // The request's accuracy is ignored and no permission is checked here, unlike
            // Xamarin.Essentials, which asks for LocationWhenInUse and throws PermissionException
            // when it is denied.
            return Task.FromResult(DeviceLocation());
        }

        public static Task<Location> GetLastKnownLocationAsync()
        {
            return Task.FromResult(DeviceLocation());
        }

        private static Location DeviceLocation()
        {
            var setting = Environment.GetEnvironmentVariable("DEVICE_LOCATION");
            if (string.IsNullOrWhiteSpace(setting))
            {
                throw new FeatureNotEnabledException("Location services are not enabled on device.");
            }
            var parts = setting.Split(',');
            return new Location(double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture));
        }
    }

    public class Placemark
    {
        public string Locality { get; set; }
    }

    public static class Geocoding
    {
        public static Task<IEnumerable<Placemark>> GetPlacemarksAsync(Location location)
        {
            // The location passed in is ignored, so the same locality comes back for any
            // coordinates, whereas Xamarin.Essentials reverse-geocodes them.
            var locality = Environment.GetEnvironmentVariable("DEVICE_LOCALITY");
            var placemarks = string.IsNullOrEmpty(locality)
                ? new Placemark[0]
                : new[] { new Placemark { Locality = locality } };
            return Task.FromResult<IEnumerable<Placemark>>(placemarks);
        }
    }

    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Granted
    }

    public static class Permissions
    {
        public abstract class BasePermission
        {
        }

        public class LocationWhenInUse : BasePermission
        {
        }

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
        {
            return Task.FromResult(Status(typeof(TPermission).Name));
        }

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
        {
            // No prompt is shown and the answer equals CheckStatusAsync, whereas
            // Xamarin.Essentials asks the user through the system dialog.
            return Task.FromResult(Status(typeof(TPermission).Name));
        }

        private static PermissionStatus Status(string name)
        {
            var denied = Environment.GetEnvironmentVariable("DEVICE_DENY_PERMISSIONS") ?? "";
            return denied.Split(',').Any(d => string.Equals(d.Trim(), name, StringComparison.OrdinalIgnoreCase))
                ? PermissionStatus.Denied
                : PermissionStatus.Granted;
        }
    }

    public static class Clipboard
    {
        private static string _text;

        public static Task SetTextAsync(string text)
        {
            _text = text;
            DeviceScreen.Show("[clipboard] " + text);
            return Task.CompletedTask;
        }

        public static Task<string> GetTextAsync()
        {
            return Task.FromResult(_text);
        }
    }

    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            DeviceScreen.Show("[dial] " + number);
        }
    }

    public static class Launcher
    {
        public static Task<bool> TryOpenAsync(string uri)
        {
            DeviceScreen.Show("[link] " + uri);
            // Always true here, whereas Xamarin.Essentials returns false when no app can open the
            // URI.
            return Task.FromResult(true);
        }

        public static Task<bool> TryOpenAsync(Uri uri)
        {
            return TryOpenAsync(uri.ToString());
        }
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri)
        {
            DeviceScreen.Show("[link] " + uri);
            return Task.CompletedTask;
        }
    }

    public class ShareFile
    {
        public ShareFile(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }
    }

    public class ShareFileRequest
    {
        public string Title { get; set; }

        public ShareFile File { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(string text, string title)
        {
            DeviceScreen.Show($"[share] {title}: {text}");
            return Task.CompletedTask;
        }

        public static Task RequestAsync(ShareFileRequest request)
        {
            DeviceScreen.Show($"[share] {request.Title}: {request.File?.FullPath}");
            return Task.CompletedTask;
        }
    }
}
