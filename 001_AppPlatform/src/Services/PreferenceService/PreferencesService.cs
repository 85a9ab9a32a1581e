/*
 * Keeps app settings and session data in Xamarin.Essentials Preferences, with RememberMe held in
 * SecureStorage instead. Each property maps to one AppPrefs key. Save writes bools, strings, ints,
 * floats and doubles natively and everything else as indented JSON via Newtonsoft. The matching
 * Get overload reads the value back and returns the given default when the key is missing or
 * empty. Typed reads work only if the value was written through the same path, native or JSON.
 */
using Newtonsoft.Json;
using Brasalia.Core.Api.Models.MobileApplications.Settings;
using Brasalia.Core.Api.Models.Serialize.Club;
using Brasalia.Core.Api.Models.Serialize.Profile;
using Brasalia.Core.Api.Models.Serialize.ContentProviderCategory;
using App.Platform.Models.Settings;
using App.Platform.Ioc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Localization;
using Xamarin.Forms;
using Xamarin.Essentials;
using Brasalia.Core.Api.Models.Serialize.User;
using Brasalia.Core.Api;
using Auth = Brasalia.Core.Api.Models.Serialize.Club.Auth;
using Index = Brasalia.Core.Api.Models.Serialize.Error.Index;
using Lookup = Brasalia.Core.Api.Models.Serialize.Club.Lookup;
using ContentProviderCategory = Brasalia.Core.Api.Models.Serialize.ContentProviderCategory;

namespace App.Platform.Services.PreferenceService
{
    [Provides(typeof(IBasePreferences))]
    [Provides(typeof(IPreferencesService))]
    [Provides(typeof(ISecureStorageService))]
    public class PreferencesService : IBasePreferences, IPreferencesService, ISecureStorageService
    {
        #region Extends

        public virtual void LogOut()
		{
			
		}

        public RememberMe RememberMe
        {
            // Blocks on the async secure read, which relies on GetSecure<T> awaiting with
            // ConfigureAwait(false). The setter starts the secure write without waiting for it.
            get => GetSecure<RememberMe>(AppPrefs.REMEMBER_ME).Result;
            set => SaveSecure(AppPrefs.REMEMBER_ME, value);
        }

        public bool StopwatchCountdown
        {
            get => Get(AppPrefs.STOPWATCH_COUNTDOWN, false);
            set => Save(AppPrefs.STOPWATCH_COUNTDOWN, value);
        }

        public RateMeSettings RateMeSettings
        {
            // A fresh RateMeSettings is returned when nothing is stored.
            get => Get(AppPrefs.RATE_ME_SETTINGS, new RateMeSettings());
            set => Save(AppPrefs.RATE_ME_SETTINGS, value);
        }

        public string UserLocale
        {
            get => Get(AppPrefs.USER_LOCALE, (string)null);
            // Null is stored as an empty string, so after assigning null the getter returns ""
            // rather than null.
            set => Save(AppPrefs.USER_LOCALE,  value ?? string.Empty);
        }

        public Brasalia.Core.Api.Models.Serialize.User.Auth CurrentUser
        {
            get => Get<Brasalia.Core.Api.Models.Serialize.User.Auth>(AppPrefs.USER_AUTH, null);
            set => Save(AppPrefs.USER_AUTH, value);
        }

        public Form CurrentUserProfile
        {
            // No default is passed, so a missing profile reads as null.
            get => Get<Form>(AppPrefs.USER_PROFILE);
            set => Save(AppPrefs.USER_PROFILE, value);
        }

        public Brasalia.Core.Api.Models.Serialize.Club.Auth CurrentClub
        {
            get => Get<Brasalia.Core.Api.Models.Serialize.Club.Auth>(AppPrefs.CLUB_AUTH, null);
            set => Save(AppPrefs.CLUB_AUTH, value);
        }

        public Settings CurrentClubSettings
        {
            get => Get<Settings>(AppPrefs.CLUB_SETTINGS, null);
            set => Save(AppPrefs.CLUB_SETTINGS, value);
        }

        public List<ContentProviderCategory.TypeEnum> ProductTypes
        {
            get => Get<List<ContentProviderCategory.TypeEnum>>(AppPrefs.PRODUCT_TYPES);
            set => Save(AppPrefs.PRODUCT_TYPES, value);
        }

        public Response AppSettings
        {
            get => Get<Response>(AppPrefs.APP_SETTINGS);
            set => Save(AppPrefs.APP_SETTINGS, value);
        }

        public List<Lookup> ContentProviders
        {
            get => Get<List<Lookup>>(AppPrefs.CONTENT_PROVIDERS);
            set => Save(AppPrefs.CONTENT_PROVIDERS, value);
        }

        public Brasalia.Core.Api.Permissions Permissions
        {
            get => Get<Brasalia.Core.Api.Permissions>(AppPrefs.PERMISSIONS);
            set => Save(AppPrefs.PERMISSIONS, value);
        }

        public string StoreUrl
        {
            get => Get(AppPrefs.STORE_URL, string.Empty);
            set => Save(AppPrefs.STORE_URL, value ?? string.Empty);
        }

        public string AppIdentifier
        {
            get
            {
                string finder;
                // Picks the marker that comes before the app ID in each platform's store URL.
                // Other platforms throw NotSupportedException.
                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                        finder = "/id";
                        break;
                    case Device.Android:
                        finder = "id=";
                        break;
                    default:
                        throw new NotSupportedException();
                }
                // The ID is everything after the last marker: "apps/id42" finds "/id" at 4, starts
                // at 7 and returns "42", and on Android "x?id=7" gives "7". Math.Min keeps the
                // start within the string, so an empty StoreUrl yields "". If the marker is
                // absent, LastIndexOf gives -1 and the substring starts at finder.Length - 1.
                var indx = StoreUrl.LastIndexOf(finder, StringComparison.InvariantCulture);
                var id = StoreUrl.Substring(Math.Min(indx + finder.Length, StoreUrl.Length));
                return id;
            }
        }

        public bool OfflineAllowed
        {
            get => Get(AppPrefs.OFFLINE_ALLOWED, false);
            set => Save(AppPrefs.OFFLINE_ALLOWED, value);
        }

        #endregion

        #region Common method
        public void Clear()
        {
            // Only clears Preferences. Secure-storage entries stay until RemoveSecure is called
            // for their key.
            Preferences.Clear();
        }

        public T Get<T>(string key, T defaultValue = default(T)) where T : new()
        {
            var json = Preferences.Get(key, null);
            // An empty stored string counts as missing, so the default is returned instead of
            // parsing it.
            return string.IsNullOrEmpty(json) ? defaultValue : JsonConvert.DeserializeObject<T>(json);
        }

        public string Get(string key, string defaultValue = null) => Preferences.Get(key, defaultValue);

        public bool Get(string key, bool defaultValue = false) => Preferences.Get(key, defaultValue);

        public void Save(string key, object value)
        {
            // The order of the type checks decides the storage form. Any type not listed,
            // including long, is serialized to JSON and must be read back with Get<T>.
            if (value is bool boolVal)
            {
                Preferences.Set(key, boolVal);
                return;
            }

            if (value is string stringVal)
            {
                Preferences.Set(key, stringVal);
                return;
            }

            if (value is int intVal)
            {
                Preferences.Set(key, intVal);
                return;
            }

            if (value is float floatVal)
            {
                Preferences.Set(key, floatVal);
                return;
            }

            if (value is double doubleVal)
            {
                Preferences.Set(key, doubleVal);
                return;
            }

            Preferences.Set(key, JsonConvert.SerializeObject(value, Formatting.Indented));
        }

        public void Remove(string key)
        {
            Preferences.Remove(key);
        }

        public Task<string> GetSecure(string key) => SecureStorage.GetAsync(key);

        public async Task<T> GetSecure<T>(string key) where T : new()
        {
            var json = await SecureStorage.GetAsync(key).ConfigureAwait(false);
            // A missing key yields default(T), which is null for reference types.
            return json != null ? JsonConvert.DeserializeObject<T>(json) : default(T);
        }

        /// <summary>
        /// A string value binds to this overload and is stored as it is. Any other type binds to
        /// the object overload below and is stored as JSON.
        /// </summary>
        public async Task SaveSecure(string key, string value) => await SecureStorage.SetAsync(key, value);

        public async Task SaveSecure(string key, object value)
        {
            var json = JsonConvert.SerializeObject(value, Formatting.Indented);
            await SecureStorage.SetAsync(key, json);
        }

        public bool RemoveSecure(string key) => SecureStorage.Remove(key);
        #endregion
    }
}
