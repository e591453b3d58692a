using System.Threading.Tasks;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace TordaVia.Helpers
{
    /// <summary>
    /// Asks the phone's permissions: whether one is granted, and the photo permission a saved image needs.
    /// </summary>
    public class AskPermission
    {
        public bool GetStatus(Permission permission)
        {
            return CrossPermissions.Current.CheckPermissionStatusAsync(permission).GetAwaiter().GetResult() == PermissionStatus.Granted;
        }

        public async Task<bool> ReqPermissionsAppPhoto()
        {
            var result = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Photos);
            return result[Permission.Photos] == PermissionStatus.Granted;
        }
    }
}
