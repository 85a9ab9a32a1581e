// Stand-in for Xamarin.MediaGallery (namespace NativeMedia): the phone's gallery is the files in its Folder (set by the phone);
// a pick takes the first of a wanted kind (none: as when the user cancels); there is no camera, so a capture gives none.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
        public IEnumerable<IMediaFile> Files { get; set; } = Array.Empty<IMediaFile>();
    }

    class GalleryFile : IMediaFile
    {
        public string Path;
        public string NameWithoutExtension => System.IO.Path.GetFileNameWithoutExtension(Path);
        public string Extension => System.IO.Path.GetExtension(Path).TrimStart('.');
        public string ContentType => (Extension == "mp4" ? "video/" : "image/") + Extension.Replace("jpg", "jpeg");
        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(Path));
    }

    public static class MediaGallery
    {
        public static string Folder;

        public static Task<MediaPickResult> PickAsync(int selectionLimit, params MediaFileType[] types)
        {
            var files = Directory.Exists(Folder) ? Directory.GetFiles(Folder).OrderBy(f => f).Select(f => new GalleryFile { Path = f }) : Enumerable.Empty<GalleryFile>();
            return Task.FromResult(new MediaPickResult
            {
                Files = files.Where(f => types.Contains(f.ContentType.StartsWith("video") ? MediaFileType.Video : MediaFileType.Image)).Take(selectionLimit).ToList()
            });
        }

        public static Task<IMediaFile> CapturePhotoAsync()
        {
            return Task.FromResult<IMediaFile>(null);
        }
    }
}
