/*
 * Declares key-based preferences: remove one key, clear all, save any object, and read back with a
 * fallback default.
 */
namespace App.Platform.Services.PreferenceService
{
    public interface IPreferencesService
    {
        void Remove(string key);

        void Clear();

        T Get<T>(string key, T defaultValue = default) where T : new();

        string Get(string key, string defaultValue = null);

        /// <summary>
        /// A call with a bool default binds here rather than to Get&lt;T&gt;, because C# prefers a
        /// non-generic candidate on a tie.
        /// </summary>
        bool Get(string key, bool defaultValue = false);

        void Save(string key, object value);
    }
}
