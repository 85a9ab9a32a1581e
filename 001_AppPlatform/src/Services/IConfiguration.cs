/*
 * Holds the app settings: the base URL and its Uri form, the access key, the app name, the OAuth
 * URL, the URL scheme, the club id, an optional virtual location id and the Stripe API base. Only
 * BaseUrl can be set.
 */
using System;

namespace App.Platform.Services
{
    public interface IConfiguration
    {
        string BaseUrl { get; set; }
        Uri BaseUri { get; }
        string AccessControlSecureKey { get; }
        string App { get; }
        string OAuthURL { get; }
        OnPlatform AppCenter { get; }
        string UrlScheme { get; }
        long ClubId { get; }
        long? VirtualLocationId { get; }
        string StripeApiBase { get; }
    }
}
