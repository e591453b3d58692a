// Stand-in for Plugin.Permissions (CrossPermissions in Plugin.Permissions; Permission, PermissionStatus and
// IPermissions in Plugin.Permissions.Abstractions). The device grants every permission except those named in
// the environment variable DEVICE_DENY_PERMISSIONS (comma-separated, e.g. "Camera,Storage"), which it denies;
// a denied permission is one the user refused before, so the app is told to show its rationale.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Unknown,
        Camera,
        Contacts,
        Photos,
        Storage
    }

    public enum PermissionStatus
    {
        Denied,
        Granted,
        Unknown
    }

    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);

        Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission);

        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);
    }
}

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static IPermissions Current { get; } = new DevicePermissions();

        private class DevicePermissions : IPermissions
        {
            private static bool IsDenied(Permission permission)
            {
                var denied = Environment.GetEnvironmentVariable("DEVICE_DENY_PERMISSIONS") ?? "";
                return denied.Split(',').Any(name => string.Equals(name.Trim(), permission.ToString(), StringComparison.OrdinalIgnoreCase));
            }

            public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
            {
                return Task.FromResult(IsDenied(permission) ? PermissionStatus.Denied : PermissionStatus.Granted);
            }

            public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission)
            {
                return Task.FromResult(IsDenied(permission));
            }

            public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
            {
                return Task.FromResult(permissions.Distinct().ToDictionary(p => p, p => IsDenied(p) ? PermissionStatus.Denied : PermissionStatus.Granted));
            }
        }
    }
}
