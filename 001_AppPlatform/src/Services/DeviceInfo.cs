/*
 * Supplies a per-install identifier kept in secure storage, generating and saving a new GUID when
 * none is stored or reading it fails.
 */
using System.Threading.Tasks;
using App.Platform;
using App.Platform.Ioc;
using System;
using App.Platform.Providers;
using App.Platform.Services.PreferenceService;

namespace App.Platform.Services
{
    [Provides(typeof(IDeviceInfo))]
    public class DeviceInfo : IDeviceInfo
    {
        readonly ISecureStorageService _secureStorage;
        public DeviceInfo(ISecureStorageService secureStorage)
        {
            _secureStorage = secureStorage;       
        }

        public async Task<string> GetUniqueId()
        {
            string deviceId = null;
            bool forceUpdate = false;

            try
            {
                deviceId = await _secureStorage.GetSecure(AppPrefs.UNIQUE_DEVICE_ID);
            }
            catch (Exception)
            { 
                forceUpdate = true;
            }

            // The non-short-circuit | evaluates both sides. A null or empty stored value, or a
            // read exception, forces a new id, so a failed read replaces any previously saved id.
            if (string.IsNullOrEmpty(deviceId) | forceUpdate)
            {
                deviceId = Guid.NewGuid().ToString();
                await _secureStorage.SaveSecure(AppPrefs.UNIQUE_DEVICE_ID, deviceId);
            }

            return deviceId;
        }
    }
}
