/*
 * Declares an awaitable attempt to open a URI string, with the outcome reported as a bool.
 */
using System.Threading.Tasks;

namespace App.Platform.Services.LauncherService
{
    public interface ILauncherService
    {
        Task<bool> TryOpenAsync(string uri);
    }
}
