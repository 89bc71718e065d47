// Stand-in for Plugin.Permissions: the device's permission answers. Every permission is granted
// unless a test sets the user's answer for it in Answers.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission { Camera, Storage, Photos, MediaLibrary, Location, Microphone }

    public enum PermissionStatus { Denied, Granted }

    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);
        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);
        bool OpenAppSettings();
    }
}

namespace Plugin.Permissions
{
    public class CrossPermissions : IPermissions
    {
        public static CrossPermissions Current { get; } = new CrossPermissions();

        /// <summary>The user's answer for each permission; granted when absent.</summary>
        public Dictionary<Permission, PermissionStatus> Answers { get; } = new Dictionary<Permission, PermissionStatus>();

        PermissionStatus Status(Permission p)
        {
            lock (Answers) return Answers.TryGetValue(p, out var r) ? r : PermissionStatus.Granted;
        }

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission) => Task.FromResult(Status(permission));

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions) =>
            Task.FromResult(permissions.ToDictionary(p => p, Status));

        public bool OpenAppSettings() => true;
    }
}
