// Stand-in for Xamarin.Essentials (its package only throws on net10.0): preferences, secure storage, version tracking
// and files, kept in the stand-in phone's folder given to Platform.Init.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        internal static string Folder;
        internal static Store Preferences, Secure;

        public static void Init(string appDataDirectory)
        {
            Folder = appDataDirectory;
            // Xamarin.Essentials' Init on Android takes the activity instead; here it takes the
            // folder that all stored data goes in.
            Directory.CreateDirectory(FileSystem.AppDataDirectory);
            Directory.CreateDirectory(FileSystem.CacheDirectory);
            Preferences = new Store(Path.Combine(Folder, "preferences.json"));
            // Secure storage is kept here as plain JSON text, unlike Xamarin.Essentials, which
            // encrypts it.
            Secure = new Store(Path.Combine(Folder, "secure_storage.json"));
            VersionTracking.Track(new Store(Path.Combine(Folder, "version_tracking.json")));
        }

        // String values by key in a JSON file, written on every change.
        internal class Store
        {
            readonly string path;
            readonly Dictionary<string, string> values;

            public Store(string path)
            {
                this.path = path;
                values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
            }

            public string Get(string key)
            {
                lock (values)
                    return values.TryGetValue(key, out var value) ? value : null;
            }

            public void Set(string key, object value)
            {
                lock (values)
                {
                    if (value == null)
                        values.Remove(key);
                    else
                        values[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
                    Save();
                }
            }

            public bool Remove(string key)
            {
                lock (values)
                {
                    var removed = values.Remove(key);
                    Save();
                    return removed;
                }
            }

            public void Clear()
            {
                lock (values)
                {
                    values.Clear();
                    Save();
                }
            }

            void Save() => File.WriteAllText(path, JsonSerializer.Serialize(values));
        }
    }

    public static class Preferences
    {
        public static string Get(string key, string defaultValue) => Platform.Preferences.Get(key) ?? defaultValue;
        public static bool Get(string key, bool defaultValue) => Platform.Preferences.Get(key) is string value ? bool.Parse(value) : defaultValue;
        public static void Set(string key, string value) => Platform.Preferences.Set(key, value);
        public static void Set(string key, bool value) => Platform.Preferences.Set(key, value);
        public static void Set(string key, int value) => Platform.Preferences.Set(key, value);
        public static void Set(string key, float value) => Platform.Preferences.Set(key, value);
        public static void Set(string key, double value) => Platform.Preferences.Set(key, value);
        public static void Remove(string key) => Platform.Preferences.Remove(key);
        public static void Clear() => Platform.Preferences.Clear();
    }

    public static class SecureStorage
    {
        public static Task<string> GetAsync(string key) => Task.FromResult(Platform.Secure.Get(key));

        public static Task SetAsync(string key, string value)
        {
            Platform.Secure.Set(key, value);
            return Task.CompletedTask;
        }

        public static bool Remove(string key) => Platform.Secure.Remove(key);
    }

    public static class AppInfo
    {
        /// <summary>
        /// This is a fixed constant here, while Xamarin.Essentials reads the version from the app
        /// package.
        /// </summary>
        public const string VersionString = "1.0.0";
        public static Version Version => new Version(VersionString);
    }

    public static class VersionTracking
    {
        static bool firstLaunchForCurrentVersion;

        // Called at each start: remembers every version that has been launched.
        internal static void Track(Platform.Store store)
        {
            var versions = store.Get("versions")?.Split(',') ?? new string[0];
            firstLaunchForCurrentVersion = !versions.Contains(AppInfo.VersionString);
            if (firstLaunchForCurrentVersion)
                store.Set("versions", string.Join(",", versions.Append(AppInfo.VersionString)));
        }

        public static bool IsFirstLaunchForVersion(string version) => firstLaunchForCurrentVersion && version == AppInfo.VersionString;
    }

    public static class FileSystem
    {
        /// <summary>
        /// Both folders lie under the folder given to Init, while Xamarin.Essentials uses the app's
        /// own platform folders.
        /// </summary>
        public static string AppDataDirectory => Path.Combine(Platform.Folder, "files");
        public static string CacheDirectory => Path.Combine(Platform.Folder, "cache");
    }

    public class FileResult
    {
        public FileResult(string fullPath, string contentType)
        {
            FullPath = fullPath;
            ContentType = contentType;
        }

        public string FullPath { get; }
        public string ContentType { get; }
        public string FileName => Path.GetFileName(FullPath);
        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(FullPath));
    }
}
