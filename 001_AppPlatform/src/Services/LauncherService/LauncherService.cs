/*
 * Tries to open a URI string with the platform launcher and reports success as a bool, logging any
 * exception instead of throwing it.
 */
using System;
using System.Threading.Tasks;
using App.Platform.Ioc;
using App.Platform.Providers;
using Xamarin.Essentials;

namespace App.Platform.Services.LauncherService
{
    public class LauncherService : ILauncherService
    {
        public async Task<bool> TryOpenAsync(string uri)
        {
            try
            {
                // Relative or malformed strings, null included, skip the launch and fall through
                // to the false return.
                if (Uri.IsWellFormedUriString(uri, UriKind.Absolute))
                    return await Launcher.TryOpenAsync(new Uri(uri));
            }
            catch (Exception e)
            {
                Resolver.Resolve<ILoggingServiceProvider>().Error(e);
            }

            return false;
        }
    }
}
