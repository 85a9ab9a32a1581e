/*
 * Declares async secure storage by key for strings or objects, with a typed read. Removal is
 * synchronous and returns a bool.
 */
using System.Threading.Tasks;

namespace App.Platform.Services.PreferenceService
{
    public interface ISecureStorageService
    {
        Task<string> GetSecure(string key);

        Task<T> GetSecure<T>(string key) where T : new();

        Task SaveSecure(string key, string value);

        Task SaveSecure(string key, object value);

        bool RemoveSecure(string key);
    }
}
