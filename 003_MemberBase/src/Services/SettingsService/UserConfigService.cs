/*
 * Extends the platform's settings sync that runs with an auth response. The base sync runs first,
 * then profile, app settings, club settings and product types are fetched one after another. Only
 * when all four requests succeed are the results written into preferences. After that, the clock
 * time zone, locations, linked clients, bottom tabs, offline permission and language are set up,
 * and the user is subscribed. If any request fails, a SyncSettingsException carrying all four
 * responses is thrown and none of these preferences are written.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Brasalia.Core.Api;
using App.Platform.Api.Controllers.Users;
using App.Platform.Api.Controllers.Clubs;
using App.Platform.Ioc;
using App.Platform.Services.PreferenceService;
using System.Linq;
using System;
using App.Platform.Exceptions;
using App.Platform.Api.Network;
using App.Platform.Localization;
using App.Platform.Services.Navigation;
using App.Platform.Services.PushNotificationService;
using App.Platform.Services.SettingsService;
using App.Platform.Utils;
using Brasalia.Core.Api.Models.Serialize;
using Brasalia.Core.Api.Models.Sessions.Auth;
using Brasalia.Core.Api.Models.Clubs.Settings;
using Brasalia.Core.Api.Models.MobileApplications.Settings;
using Brasalia.Core.Api.Models.Profile.Show;
using Member.Base.Api.Controllers.Shop.Products;
using Member.Base.Api.Models.ContentProviderProductTypes.Index;
using ContentProviderCategory = Brasalia.Core.Api.Models.Serialize.ContentProviderCategory;

namespace Member.Base.Services.SettingsService
{
    public class UserConfigService : App.Platform.Services.SettingsService.UserConfigService
    {
        /// <summary>
        /// Fallback product types, used only when the server returns no product type list at all.
        /// </summary>
        private readonly List<ContentProviderCategory.TypeEnum> _productTypes = new List<ContentProviderCategory.TypeEnum>
        {
            ContentProviderCategory.TypeEnum.FitnessProgram,
            ContentProviderCategory.TypeEnum.Wellbeing,
            ContentProviderCategory.TypeEnum.MindAndBody,
            ContentProviderCategory.TypeEnum.WatchAndWorkout
        };

        /// <summary>
        /// Passes every dependency to the base class and holds no state of its own beyond the
        /// fallback list.
        /// </summary>
        public UserConfigService(
            IBookingManager runtimeSettings,
            App.Platform.Application application,
            IServiceClient serviceClient,
            IPushNotificationService pushNotification,
            ILocalization localization,
            INavigationService navigation,
            IBasePreferences basePreferences
        ) : base(
            runtimeSettings,
            application,
            serviceClient,
            pushNotification,
            localization,
            navigation,
            basePreferences
        ) { }

        protected override async Task SyncAppSettings(Brasalia.Core.Api.Models.Sessions.Auth.Response response)
        {
            // Base sync completes before any of the extra requests start.
            await base.SyncAppSettings(response);

            var userController = new ProfileController();
            var appSettingsController = new MobileApplicationsController();
            var clubSettingsController = new ClubsController();
            var shopCategoriesController = new ContentProviderProductTypesController();

            // The four requests are awaited in sequence, so their total time is the sum of the
            // individual requests.
            var user = await userController.ShowAsync();
            var appSettings = await appSettingsController.SettingsAsync();
            var clubSettings = await clubSettingsController.SettingsAsync();
            var shopCategories = await shopCategoriesController.IndexAsync();

            // All four responses must succeed. A single failure discards the other three results
            // as well.
            if (clubSettings.IsSuccessStatusCode && shopCategories.IsSuccessStatusCode && user.IsSuccessStatusCode && appSettings.IsSuccessStatusCode)
            {
                // Awaited before any preference is written, so this app sync runs while the
                // preferences still hold their earlier values.
                await Application.InitialAppSync();

                // User and club come from the auth response, while the profile, club settings and
                // app settings come from the new requests.
                BasePreferences.CurrentUser = response.User;
                BasePreferences.CurrentUserProfile = user.Data.User;
                BasePreferences.CurrentClub = response.Club;
                BasePreferences.CurrentClubSettings = clubSettings.Data.Settings;
                // Only a null list triggers the fallback. An empty list from the server becomes an
                // empty ProductTypes, not the four defaults.
                BasePreferences.ProductTypes = shopCategories.Data.ProductTypes?.ToList() ?? _productTypes;
                // A profile with no locale falls back to the club's locale.
                BasePreferences.UserLocale = user.Data.User.Locale ?? clubSettings.Data.Settings.Locale;
                BasePreferences.AppSettings = appSettings.Data;

                // A club without a time zone id uses UTC. An id unknown to the system makes
                // FindSystemTimeZoneById throw TimeZoneNotFoundException partway through the
                // setup.
                Resolver.Resolve<Clock>().TimeZone = TimeZoneInfo.FindSystemTimeZoneById(BasePreferences.CurrentClub.TimeZone ?? TimeZoneInfo.Utc.Id);

                RuntimeSettings.UpdateCurrentLocation();
                RuntimeSettings.UpdateLinkedClients();

                Navigation.InitializeBottomTabs();
                BasePreferences.OfflineAllowed = Application.CheckOfflinePermission();

                // Must follow the UserLocale assignment above, because it reads the value stored
                // there.
                Localization.SetLanguage(BasePreferences.UserLocale);

                Application.SetupLocalizationOverrides();

                // Push subscription is the last step, after the rest of the setup has been
                // applied.
                SubscribeUser(response.User.Id);
            }
            else
            {
                // Joins the four responses' string forms, one per line, as detail for the
                // exception.
                var data = $"{user}\n{appSettings}\n{clubSettings}\n{shopCategories}";
                throw new SyncSettingsException("Server returned an error when syncing settings.", data);
            }
        }
    }
}
