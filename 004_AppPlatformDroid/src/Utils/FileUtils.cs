/*
 * Wraps file system access for shared code. It covers stream and writer creation, directory and
 * file queries, and deletion. It also provides the database file path and a drawable resource
 * re-encoded as PNG bytes.
 */
using System.IO;
using App.Platform.Ioc;
using App.Platform.Utils;
using ApplicationContext = Android.App.Application;
using Environment = System.Environment;

namespace App.Platform.Droid.Utils
{
    [Provides(typeof(IFileUtils), Singleton = true)]
    public class FileUtils : IFileUtils
    {
        /// <summary>
        /// Despite its name, this points to the app's internal files directory, not its cache
        /// directory.
        /// </summary>
        public string CachePath => ApplicationContext.Context.FilesDir?.AbsolutePath;

        public Stream ReadFileAsStream(string path)
        {
            // The file must exist, and other readers may open it at the same time but writers may
            // not. The caller owns and disposes the stream.
            var inputStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
            return inputStream;
        }

        public StreamWriter GetStreamWriter(string path)
        {
            // Passing false truncates an existing file rather than appending to it.
            return new StreamWriter(path, false);
        }

        public void CreateDirectory(string path)
        {
            // Creates any missing parent directories, and does nothing if the directory already
            // exists.
            Directory.CreateDirectory(path);
        }

        public bool FileExists(string path)
        {
            return File.Exists(path);
        }

        public string[] FindFiles(string path, string searchPattern)
        {
            // Searches the top directory only, while FindFilesRecursive also searches
            // subdirectories.
            return Directory.GetFiles(path, searchPattern);
        }

        public string[] FindFilesRecursive(string path, string searchPattern)
        {
            return Directory.GetFiles(path, searchPattern, SearchOption.AllDirectories);
        }

        public void FileDelete(string path)
        {
            File.Delete(path);
        }

        public string PersonalFolderPath
        {
            get
            {
                var folder = Environment.SpecialFolder.Personal;
                // Returns the path of the storage.db3 file inside the personal folder, not the
                // folder itself.
                return Path.Combine(Environment.GetFolderPath(folder), "storage.db3");
            }
        }

        public byte[] GetResource(string name)
        {
            // GetIdentifier returns 0 for an unknown name, DecodeResource then returns null, and
            // so the method returns null.
            int imageId = ApplicationContext.Context.Resources.GetIdentifier(
                name,
                "drawable",
                ApplicationContext.Context.PackageName);
            var bitmap = Android.Graphics.BitmapFactory.DecodeResource(ApplicationContext.Context.Resources, imageId);
            if (bitmap == null)
            {
                return null;
            }

            using var stream = new MemoryStream();
            // PNG is lossless, so the quality value of 100 has no effect on the output.
            bitmap.Compress(Android.Graphics.Bitmap.CompressFormat.Png, 100, stream);
            return stream.ToArray();
        }
    }
}
