/*
 * Drives the account session: auto-login from stored credentials, background account switching,
 * saving the session token, login tracking and full logout cleanup. TryAutologin calls
 * ProceedBackgroundLogin, which turns the server reply into SyncAppSettings or into one of two
 * exception types that decide between logging out, giving up or waiting for the server and
 * retrying. LogOut unsubscribes the user and calls CleanAccountAsync, which ends the server
 * session before clearing local tables, cached files, logs, preferences, runtime settings and the
 * service client. SyncAppSettings is virtual and here stores only the token.
 */
using App.Platform.Api;
using App.Platform.Api.Controllers;
using App.Platform.Api.Controllers.Stats;
using App.Platform.Api.Network;
using App.Platform.Exceptions;
using App.Platform.Ioc;
using App.Platform.Localization;
using App.Platform.Providers;
using App.Platform.Services.DatabaseService;
using App.Platform.Services.Navigation;
using App.Platform.Services.PreferenceService;
using App.Platform.Services.PushNotificationService;
using App.Platform.Utils;
using Auth = Brasalia.Core.Api.Models.Sessions.Auth;

namespace App.Platform.Services.SettingsService;

using DeviceInfo = Xamarin.Essentials.DeviceInfo;

public class UserConfigService : IUserConfigService
{
    protected readonly IPushNotificationService PushNotification;
    protected readonly ILocalization Localization;
    protected readonly IServiceClient ServiceClient;
    protected readonly IBookingManager RuntimeSettings;
    protected readonly Application Application;
    protected readonly INavigationService Navigation;
    protected readonly IBasePreferences BasePreferences;

    public UserConfigService(
        IBookingManager runtimeSettings,
        Application application,
        IServiceClient serviceClient,
        IPushNotificationService pushNotification,
        ILocalization localization, INavigationService navigation, IBasePreferences basePreferences)
    {
        RuntimeSettings = runtimeSettings;
        ServiceClient = serviceClient;
        PushNotification = pushNotification;
        Localization = localization;
        Navigation = navigation;
        BasePreferences = basePreferences;
        Application = application;
    }

    public async Task<bool> TryAutologin()
    {
        var autoLogged = false;
        BaseException logoutException = null;
        // Without both remembered credentials and a current user there is nothing to restore, so
        // no request is made.
        if (BasePreferences.RememberMe == null || BasePreferences.CurrentUser == null)
            return false;

        try
        {
            await ProceedBackgroundLogin(true);
            autoLogged = true;
        }
        catch (SyncSettingsException ex)
        {
            logoutException = ex;
        }
        catch (LogoutException ex)
        {
            logoutException = ex;
        }
        catch (Exception ex)
        {
            // Unexpected exceptions are wrapped in a plain BaseException so they take the
            // wait-and-retry path below rather than logout.
            logoutException = new(ex.Message, ex);
        }

        if (autoLogged) return autoLogged;

        if (logoutException is LogoutException)
            LogOut(logoutException);
        else
        {
            // we have invalid settings, but everything is ok on server, show an option to re-load items or login again
            Resolver.Resolve<ILoggingServiceProvider>().Error(logoutException);
            // A sync error comes from a server that answered, so waiting for it would retry at
            // once, again and again: the call returns false and the login page is shown instead.
            if (logoutException is SyncSettingsException)
                return false;
            // Any other failure waits until the server can be reached, then tries again, and the
            // retry's result is returned by this call.
            await Resolver.Resolve<ConnectivityService>().WaitingServerAvailability();
            // The retry runs the whole method again, including the credential check, so a logout
            // that cleared preferences in the meantime makes it return false.
            autoLogged = await TryAutologin();
        }

        return autoLogged;
    }

    public async Task ProceedBackgroundLogin(bool autoLogout = false)
    {
        var response = await new SessionsController().SwitchAccountAsync(new()
        {
            UserId = BasePreferences.CurrentUser.Id
        });
        if (response.IsSuccessStatusCode)
            await SyncAppSettings(response.Data);
        else
        {
            // An error reply with no message is treated as a sync problem; any reply carrying an
            // error message logs the user out.
            if (string.IsNullOrEmpty(response.ErrorMessage))
                throw new SyncSettingsException(message: "Server returned an error when syncing account.",
                    attachment: response.ToString());

            throw new LogoutException(message: "System log out.", attachment: response.ToString());
        }
    }

    protected virtual Task SyncAppSettings(Auth.Response response)
    {
        // Existing remembered data is kept and only its token replaced; when nothing is stored yet
        // a new object is created and saved.
        var rememberMe = BasePreferences.RememberMe ?? new();
        rememberMe.BrasaliaToken = response.Identity.BrasaliaToken;
        BasePreferences.RememberMe = rememberMe;
        return Task.FromResult(false);
    }

    public async Task OnLoginSucceeded(Auth.Response response)
    {
        await SyncAppSettings(response);
        // The login event is tracked only when the home page reports it was shown.
        if (await Application.ShowHomePage())
        {
            var properties = new Dictionary<string, string>
            {
                { "Model", DeviceInfo.Model },
                { "Manufacturer", DeviceInfo.Manufacturer },
                { "VersionOS", DeviceInfo.VersionString },
                { "Platform", DeviceInfo.Platform.ToString() },
                { "Idiom", DeviceInfo.Idiom.ToString() },
            };
            StatsController.TrackLogInEvent(properties: properties);
        }
    }

    public async Task CleanAccountAsync()
    {
        // The server session is ended first and awaited before any local state is cleared.
        await new SessionsController().DestroyAsync();
        Resolver.Resolve<IRepository>().ClearTables();
        Resolver.Resolve<FileDownloader>().LoadCachedFiles(true);
        Resolver.Resolve<ILoggingServiceProvider>().ClearLogs();
        BasePreferences.LogOut();
        RuntimeSettings.Reset();
        ServiceClient.ResetClient();
    }

    public async void LogOut(BaseException exception = null)
    {
        StatsController.TrackLogoutEvent(exception);
        // The user id is read before CleanAccountAsync runs, as that call logs the preferences
        // out.
        UnsubscribeUser(BasePreferences.CurrentUser?.Id);
        await CleanAccountAsync();
        // A forced logout stops here; only a logout without an exception resets the language and
        // shows the login page.
        if (exception != null) return;

        Localization.SetLanguage(null);
        Application.ShowLoginPage(false);
    }

    protected void SubscribeUser(long? id)
    {
        // A null id does nothing, so neither push nor logging gets a user id.
        if (id.HasValue)
        {
            PushNotification.Subscribe(id.Value);
            Resolver.Resolve<ILoggingServiceProvider>()
                .SetUserId(id.ToString());
        }
    }

    void UnsubscribeUser(long? id)
    {
        if (id.HasValue)
            PushNotification.Unsubscribe(id.Value);
        // The logging user id is cleared even when no id was given, unlike the push unsubscribe.
        Resolver.Resolve<ILoggingServiceProvider>().SetUserId(string.Empty);
    }
}
