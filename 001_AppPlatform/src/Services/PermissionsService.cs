/*
 * Wraps the check-then-request flow for any permission type derived from the base permission
 * class, and registers the class as the provider of the permissions service interface.
 */
using App.Platform.Ioc;
using Xamarin.Essentials;

namespace App.Platform.Services;

[Provides(typeof(IPermissionsService))]
public class PermissionsService : IPermissionsService
{
    public async Task<PermissionStatus> CheckAndRequestPermissionAsync<T>(T permission)
        where T : Permissions.BasePermission
    {
        var status = await permission.CheckStatusAsync();
        // The request runs only when the checked status is anything other than granted, so an
        // already granted permission never prompts; otherwise the request result is what gets
        // returned.
        if (status != PermissionStatus.Granted)
            status = await permission.RequestAsync();
        return status;
    }

    public async Task<Dictionary<Permissions.BasePermission, PermissionStatus>>
        CheckAndRequestPermissionsAsync<T>(params T[] permissions)
        where T : Permissions.BasePermission
    {
        var results = new Dictionary<Permissions.BasePermission, PermissionStatus>();
        // Permissions are handled one at a time, each awaited before the next starts; passing the
        // same permission object twice makes Add throw on the duplicate key.
        foreach (var permission in permissions)
            results.Add(permission, await CheckAndRequestPermissionAsync(permission));
        return results;
    }

    public async Task<PermissionStatus> CheckPermissionAsync<T>(T permission)
        where T : Permissions.BasePermission
    {
        return await permission.CheckStatusAsync();
    }

    public async Task<PermissionStatus> RequestPermissionAsync<T>(T permission)
        where T : Permissions.BasePermission
    {
        return await permission.RequestAsync();
    }
}
