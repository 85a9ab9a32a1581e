/*
 * Declares file helpers: cache and personal folder paths, a file read as a Stream, a StreamWriter,
 * directory creation, an existence check, flat or recursive pattern search, deletion, and a named
 * resource read as bytes.
 */
using System.IO;

namespace App.Platform.Utils
{
    public interface IFileUtils
    {
        string CachePath { get; }

        Stream ReadFileAsStream(string path);

        StreamWriter GetStreamWriter(string path);

        void CreateDirectory(string path);

        bool FileExists(string path);

        string[] FindFiles(string path, string searchPattern);

        string[] FindFilesRecursive(string path, string searchPattern);

        void FileDelete(string path);

        string PersonalFolderPath { get; }

        byte[] GetResource(string name);
    }
}
