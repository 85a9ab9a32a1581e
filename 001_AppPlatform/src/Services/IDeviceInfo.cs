/*
 * Asynchronously returns a unique id string for the device.
 */
using System.Threading.Tasks;

namespace App.Platform.Services
{
    public interface IDeviceInfo
    {
        Task<string> GetUniqueId();
    }
}
