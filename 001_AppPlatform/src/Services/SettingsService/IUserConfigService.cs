/*
 * Declares session calls: an autologin attempt that reports success, a background login whose
 * autoLogout defaults to false, handling of a login response, async account cleanup, and a
 * synchronous logout that may carry a BaseException.
 */
using System.Threading.Tasks;
using App.Platform.Exceptions;
using Brasalia.Core.Api.Models.Sessions.Auth;

namespace App.Platform.Services.SettingsService
{
    public interface IUserConfigService
    {
        Task<bool> TryAutologin();

        Task ProceedBackgroundLogin(bool autoLogout = false);

        Task OnLoginSucceeded(Response response);

        Task CleanAccountAsync();

        void LogOut(BaseException exception = null);
    }
}
