/*
 * Holds the string keys that name the app's stored values, from cache time, device identity and
 * push data to auth, profile, club settings, permissions, locale and rate-me settings.
 */
namespace App.Platform.Services.PreferenceService;

public class AppPrefs
{
    /// <summary>
    /// Each key is a static readonly field rather than a const, so it is read at run time and
    /// cannot appear where a compile-time constant is required, such as an attribute argument or a
    /// switch case label.
    /// </summary>
    public static readonly string LAST_CACHED_TIME = "last_cached_time";
    public static readonly string UNIQUE_DEVICE_ID = "unique_device_id";
    public static readonly string STOPWATCH_COUNTDOWN = "stopwatch_countdown";
    public static readonly string LAST_PUSH_NOTIFICATION = "last_push_notification";
    public static readonly string OFFLINE_ALLOWED = "offline_allowed";
    public static readonly string MOBILE_IDENTITY_TYPE = "mobile_identity_type";
    public static readonly string DEVICE_IDENTITY = "device_identity";
    public static readonly string STORE_URL = "store_url";
    //  App Settings
    public static readonly string APP_SETTINGS = "app_settings";
    public static readonly string PRODUCT_TYPES = "product_types";
    public static readonly string USER_AUTH = "user_auth";
    public static readonly string USER_PROFILE = "user_profile";
    public static readonly string CLUB_AUTH = "club_auth";
    public static readonly string CLUB_SETTINGS = "club_settings";
    public static readonly string CONTENT_PROVIDERS = "content_providers";

    public static readonly string PERMISSIONS = "permissions";

    public static readonly string REMEMBER_ME = "remember_me";
    public static readonly string USER_LOCALE = "user_locale";

    public static readonly string RATE_ME_SETTINGS = "rate_me_settings";
}
