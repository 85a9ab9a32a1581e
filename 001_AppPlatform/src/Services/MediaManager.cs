/*
 * Gets photos and media from the gallery or camera after checking permissions. Each method
 * requests the permissions it needs through IPermissionsService and proceeds only when every
 * returned status is Granted, otherwise returning null. Picked or captured photos go through
 * ResizePhotoAsync, while the video picker's result goes through LoadMediaAsync. Taking a video is
 * not supported.
 */
using System.Threading.Tasks;
using Xamarin.Essentials;
using App.Platform.Extensions;
using System.Linq;
using App.Platform.Ioc;
using NativeMedia;
using static Xamarin.Essentials.Permissions;

namespace App.Platform.Services
{
    [Provides(typeof(IMediaManager))]
    public class MediaManager : IMediaManager
    {
        readonly IPermissionsService _permissions;

        public MediaManager(IPermissionsService permissions)
        {
            _permissions = permissions;
        }

        public async Task<FileResult> PickPhotoAsync()
        {
            var permissions = await _permissions.CheckAndRequestPermissionsAsync<BasePermission>(new Photos(), new StorageRead());
            // All is true for an empty set of statuses, so a result with no reported permissions
            // counts as granted.
            var permissiongranted = permissions.All(x => x.Value == PermissionStatus.Granted);

            if (permissiongranted)
            {
                var mediaResult = await MediaGallery.PickAsync(1, NativeMedia.MediaFileType.Image);
                // The picker is limited to one item, and a null Files list yields a null file
                // here.
                var file = mediaResult.Files?.FirstOrDefault();
                return await file.ResizePhotoAsync();
            }
            return null;
        }

        public async Task<FileResult> TakePhotoAsync()
        {
            var permissions = await _permissions.CheckAndRequestPermissionsAsync<BasePermission>(new Camera(), new StorageWrite());
            var permissiongranted = permissions.All(x => x.Value == PermissionStatus.Granted);

            if (permissiongranted)
            {
                var file = await MediaGallery.CapturePhotoAsync();
                return await file.ResizePhotoAsync();
            }

            return null;
        }

        public async Task<FileResult> PickVideoAsync()
        {
            var permissions = await _permissions.CheckAndRequestPermissionsAsync<BasePermission>(new Photos(), new StorageRead());
            var permissiongranted = permissions.All(x => x.Value == PermissionStatus.Granted);

            if (permissiongranted)
            {
                // The picker accepts both images and videos, and the chosen file is loaded rather
                // than resized.
                var mediaResult = await MediaGallery.PickAsync(1, NativeMedia.MediaFileType.Image, NativeMedia.MediaFileType.Video);
                var file = mediaResult.Files?.FirstOrDefault();
                return await file.LoadMediaAsync();
            }
            return null;
        }

        public Task<FileResult> TakeVideoAsync()
        {
            // Always throws, so callers must not offer video capture.
            throw new System.NotSupportedException();
        }
    }
}
