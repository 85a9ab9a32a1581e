/*
 * Copies picked photos and media into the app cache directory and wraps each copy in a new
 * FileResult with the original content type. ResizePhotoAsync first scales the image through the
 * resolved ISvgImageProvider. LoadMediaAsync and ResizePhotoAsync build the same cache name from
 * the media's name and extension, so for the same media the later call overwrites the earlier
 * file. Two further helpers read a whole file into bytes and write bytes out to a file.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using App.Platform.PRIBEVIO;
using App.Platform.Ioc;
using NativeMedia;
using Xamarin.Essentials;

namespace App.Platform.Extensions
{
    public static class FileResultExtensions
    {
        public static async Task<FileResult> LoadPhotoAsync(this FileResult photo)
        {
            if (photo == null)
                return null;

            // A photo already on disk at its FullPath is returned unchanged; only streamed results
            // are copied.
            if (File.Exists(photo.FullPath))
                return photo;

            var newFile = Path.Combine(FileSystem.CacheDirectory, photo.FileName);

            // File.Create truncates, so a shorter new file fully replaces an older, longer one at
            // this path.
            await using (var stream = await photo.OpenReadAsync())
            await using (var newStream = File.Create(newFile))
                await stream.CopyToAsync(newStream);

            return new FileResult(newFile, photo.ContentType);
        }

        public static async Task<FileResult> LoadMediaAsync(this IMediaFile photo)
        {
            if (photo == null)
                return null;

            // The name is rebuilt from NameWithoutExtension and Extension joined by a dot, so the
            // cached copy keeps the media's own name rather than its source path.
            var newFile = Path.Combine(FileSystem.CacheDirectory, $"{photo.NameWithoutExtension}.{photo.Extension}");

            await using (var stream = await photo.OpenReadAsync())
            await using (var newStream = File.Create(newFile))
                await stream.CopyToAsync(newStream);

            return new FileResult(newFile, photo.ContentType);
        }

        public static async Task<FileResult> ResizePhotoAsync(this IMediaFile photo, int maxSize = 512)
        {
            if (photo == null)
                return null;

            var sourceFile = Path.Combine(FileSystem.CacheDirectory, $"{photo.NameWithoutExtension}.{photo.Extension}");

            await using (var stream = await photo.OpenReadAsync())
            {
                var resizedStream = Resolver
                    .Resolve<ISvgImageProvider>().Resize(stream, maxSize);

                await using (var newStream = File.Create(sourceFile))
                    await resizedStream.CopyToAsync(newStream);
            }

            return new FileResult(sourceFile, photo.ContentType);
        }

        public static byte[] FileToByteArray(string fileName)
        {
            using (var fs = File.OpenRead(fileName))
            using (var br = new BinaryReader(fs))
            {
                return br.ReadBytes((int) fs.Length);
            }
        }

        public static bool ByteArrayToFile(string fileName, byte[] byteArray)
        {
            try
            {
                // FileMode.Create overwrites any existing file. An exception while opening or
                // writing is caught and reported as false, so callers only learn success or
                // failure.
                using (var fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                {
                    fs.Write(byteArray, 0, byteArray.Length);
                    return true;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }
    }
}
