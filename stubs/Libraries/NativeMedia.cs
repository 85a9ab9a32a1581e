// Stand-in for Xamarin.MediaGallery (namespace NativeMedia): this phone has no gallery or camera, so a pick
// comes back with no file and a capture with none, as when the user cancels.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace NativeMedia
{
    public enum MediaFileType
    {
        Image,
        Video,
    }

    public interface IMediaFile
    {
        string NameWithoutExtension { get; }
        string Extension { get; }
        string ContentType { get; }
        Task<Stream> OpenReadAsync();
    }

    public class MediaPickResult
    {
        public IEnumerable<IMediaFile> Files { get; } = Array.Empty<IMediaFile>();
    }

    public static class MediaGallery
    {
        public static Task<MediaPickResult> PickAsync(int selectionLimit, params MediaFileType[] types)
        {
            return Task.FromResult(new MediaPickResult());
        }

        public static Task<IMediaFile> CapturePhotoAsync()
        {
            return Task.FromResult<IMediaFile>(null);
        }
    }
}
