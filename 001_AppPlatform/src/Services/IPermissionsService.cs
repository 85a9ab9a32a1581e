/*
 * Wraps Xamarin.Essentials permission checks and requests. Each call is generic over a
 * BasePermission subtype and yields its PermissionStatus.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using static Xamarin.Essentials.Permissions;

namespace App.Platform.Services
{
    public interface IPermissionsService
    {
        Task<PermissionStatus> CheckPermissionAsync<T>(T permission) where T : BasePermission;

        Task<PermissionStatus> CheckAndRequestPermissionAsync<T>(T permission) where T : BasePermission;

        /// <summary>
        /// Takes a params array and returns one status per permission in a dictionary keyed by
        /// BasePermission.
        /// </summary>
        Task<Dictionary<BasePermission, PermissionStatus>> CheckAndRequestPermissionsAsync<T>(params T[] permissions) where T : BasePermission;

        Task<PermissionStatus> RequestPermissionAsync<T>(T permission) where T : BasePermission;
    }
}
