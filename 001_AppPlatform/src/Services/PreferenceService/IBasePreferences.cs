/*
 * Declares typed app state: remember-me, stopwatch countdown, rating settings, locale, the current
 * user, profile form, club and club settings, product types, app settings, content providers,
 * permissions, store URL and an offline flag, along with LogOut. AppIdentifier is read-only and
 * every other property has a setter.
 */
using System.Collections.Generic;
using App.Platform.Models.Settings;
using Brasalia.Core.Api;
using Brasalia.Core.Api.Models.MobileApplications.Settings;
using Brasalia.Core.Api.Models.Serialize.Club;
using Brasalia.Core.Api.Models.Serialize.ContentProviderCategory;
using Brasalia.Core.Api.Models.Serialize.Profile;
using Brasalia.Core.Api.Models.Serialize.User;
using Lookup = Brasalia.Core.Api.Models.Serialize.Club.Lookup;

namespace App.Platform.Services.PreferenceService
{
    public interface IBasePreferences
    {
        void LogOut();

        RememberMe RememberMe { get; set; }

        bool StopwatchCountdown { get; set; }

        RateMeSettings RateMeSettings { get; set; }

        string UserLocale { get; set; }

        /// <summary>
        /// User and Club each define a type named Auth, so this property and CurrentClub spell out
        /// their namespaces to tell them apart.
        /// </summary>
        Brasalia.Core.Api.Models.Serialize.User.Auth CurrentUser { get; set; }

        Form CurrentUserProfile { get; set; }

        Brasalia.Core.Api.Models.Serialize.Club.Auth CurrentClub { get; set; }

        Settings CurrentClubSettings { get; set; }

        List<TypeEnum> ProductTypes { get; set; }

        Response AppSettings { get; set; }

        /// <summary>
        /// Lookup resolves to the Club model's Lookup through the alias above.
        /// </summary>
        List<Lookup> ContentProviders { get; set; }

        Permissions Permissions { get; set; }

        string StoreUrl { get; set; }

        string AppIdentifier { get; }

        bool OfflineAllowed { get; set; }
    }
}
