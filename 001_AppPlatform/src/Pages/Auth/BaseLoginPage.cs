/*
 * Base login page that can sign a returning user back in. On appearing it waits for the app's
 * new-version check and then, unless a subclass turns it off, tries an automatic login with the
 * stored remember-me token through SessionsController. When the answer holds more than one user,
 * SelectOneUser shows a picker page and switches to the chosen account before the result goes to
 * IUserConfigService.OnLoginSucceeded. LockScreen and UnlockScreen are empty hooks around the
 * request, and OnLoginFailed and BackdoorLoginAsUser are defaults for subclasses to replace.
 */
using System.Threading.Tasks;
using App.Platform.Api.Controllers;
using App.Platform.Api.Controllers.Stats;
using App.Platform.Exceptions;
using App.Platform.Ioc;
using App.Platform.Models.Settings;
using App.Platform.Providers;
using App.Platform.Services.Navigation;
using App.Platform.Services.SettingsService;
using Brasalia.Core.Api;
using Brasalia.Core.Api.Models.Sessions.Auth;
using Xamarin.Forms;

namespace App.Platform.Pages.Auth
{
    /// <summary>
    /// Pages like GettingStarted and ResetPassword must not be derived from it 
    /// because they don't need such functionality and also there is 'LoginAs' feature 
    /// which also uses this class so it causes bug in that feature
    /// </summary>
    public class BaseLoginPage : BaseAsyncContentPageWithIntent<EmptyIntent, Request>, ILoginPage
    {
        /// <summary>
        /// Static, so one value is shared by every login page instance and subclass.
        /// </summary>
        public static bool ShouldCheckInternetAvailability { get; set; } = true;

        protected override bool IsBottomTabBarEnabled => false;

        protected override bool UseSafeAreaOnPage => false;

        /// <summary>
        /// Subclasses return false to skip the automatic login attempt made in OnAppearing.
        /// </summary>
        public virtual bool ShouldTryAutoLogin => true;

        public virtual void LockScreen()
        {
        }

        /// <summary>
        /// Runs from the finally block of TryAutoLoginAsync even when no token is stored, so it can
        /// be called without a matching LockScreen.
        /// </summary>
        public virtual void UnlockScreen()
        {
        }

        /// <summary>
        /// Default for apps that don't override it: a one-button popup, and no login happens.
        /// </summary>
        public virtual void BackdoorLoginAsUser(string email)
        {
            DialogService.PushConfirmationPopup("Can't login as user", "This feature doesn't support your app!", "OK");
        }

        /// <summary>
        /// async void, so callers can't await it; the failure is tracked before the alert is shown.
        /// </summary>
        protected virtual async void OnLoginFailed(BaseException e)
        {
            StatsController.TrackLogInEventFailed(e);
            await DialogService.PushConfirmationPopup(Localization.LoginPage.InvalidLoginAlert);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // The version check finishes before auto-login starts.
            await Resolver.Resolve<Application>().CheckForNewVersion();
            if (ShouldTryAutoLogin)
            {
                await TryAutoLoginAsync();
            }
        }

        protected virtual async Task TryAutoLoginAsync()
        {
            try
            {
                var lastRememberMe = BasePreferences.RememberMe;
                // With no stored entry the method leaves before LockScreen, and no request is
                // sent.
                if (lastRememberMe == null)
                {
                    return;
                }
                LockScreen();
                var response = await new SessionsController().AuthAsync(new Request
                {
                    BrasaliaToken = lastRememberMe.BrasaliaToken
                });
                // A failed status code ends the attempt with no popup and no OnLoginFailed call.
                if (response.IsSuccessStatusCode)
                {
                    var selectedResponse = await SelectOneUser(response.Data);
                    await Resolver.Resolve<IUserConfigService>().OnLoginSucceeded(selectedResponse);
                }
                return;
            }
            catch (SyncSettingsException syncSettingsException)
            {
                // Only this exception type is caught and logged; any other reaches OnAppearing
                // after UnlockScreen has run.
                Resolver.Resolve<ILoggingServiceProvider>().Error(syncSettingsException);
            }
            finally
            {
                UnlockScreen();
            }
        }

        /// <summary>
        /// A null users list, or one with zero or one entry, returns the response as it is. With
        /// more users it makes MultipleUserLoginPage the root, waits for the chosen user id and
        /// switches to that account, returning the switch data. If the switch fails it calls itself
        /// with the same response, so the picker is shown again until a switch succeeds.
        /// </summary>
        protected async Task<Response> SelectOneUser(Response response)
        {
            // A null Users makes the lifted comparison false, so the response passes through.
            if (response.Users?.Count > 1)
            {
                var result = await (await NavigationService.SetRootAsync<MultipleUserLoginPage>(p => p.SetLogin(response))).WaitForResult<long>();
                var switchResponse = await new SessionsController().SwitchAccountAsync(new Brasalia.Core.Api.Models.Sessions.SwitchAccount.Request
                {
                    UserId = result.Value,
                });
                if (switchResponse.IsSuccessStatusCode)
                {
                    response = switchResponse.Data;
                }
                else
                {
                    response = await SelectOneUser(response);
                }
            }
            return response;
        }
    }
}
