/*
 * Supplies the member app's preferences service, whose logout clears the signed-in user's stored
 * state.
 */
using App.Platform.Ioc;
using App.Platform.Services.PreferenceService;

namespace Member.Base.Services
{
    /// <summary>
    /// Registers this class under IBasePreferences through the platform container's Provides
    /// attribute.
    /// </summary>
    [Provides(typeof(IBasePreferences))]
    public class BasePreferencesService : PreferencesService
    {
        public override void LogOut()
        {
            // Logout clears 22 keys. The remember-me entry goes through RemoveSecure and the rest
            // through Remove. The last five keys are plain strings rather than AppPrefs constants,
            // so any change to those key names has to be matched here by hand.
            RemoveSecure(AppPrefs.REMEMBER_ME);
            Remove(AppPrefs.USER_LOCALE);
            Remove(AppPrefs.USER_AUTH);
            Remove(AppPrefs.CLUB_AUTH);
            Remove(AppPrefs.CLUB_SETTINGS);
            Remove(AppPrefs.PRODUCT_TYPES);
            Remove(AppPrefs.APP_SETTINGS);
            Remove(AppPrefs.CONTENT_PROVIDERS);
            Remove(AppPrefs.STOPWATCH_COUNTDOWN);
            Remove(AppPrefs.RATE_ME_SETTINGS);
            Remove(AppPrefs.USER_PROFILE);
            Remove(AppPrefs.LAST_PUSH_NOTIFICATION);
            Remove(AppPrefs.OFFLINE_ALLOWED);
            Remove(AppPrefs.MOBILE_IDENTITY_TYPE);
            Remove(AppPrefs.DEVICE_IDENTITY);
            Remove(AppPrefs.STORE_URL);
            Remove(AppPrefs.LAST_CACHED_TIME);
            Remove("service_colors");
            Remove("locations");
            Remove("linked_clients");
            Remove("workout_settings");
            Remove("commitments_and_tutorials_shown");
        }
    }
}
