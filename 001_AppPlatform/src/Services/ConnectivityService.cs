/*
 * Tracks network and backend reachability and lets callers await their recovery. Platform
 * connectivity events and the two wait methods update CurrentConnectivityStatus and report each
 * change through the ConnectivityStatusChanged callback. Waiters park on TaskCompletionSource
 * fields. Each field is completed once its condition returns and is then swapped for a fresh one,
 * so a later wait blocks until the next recovery. The server counts as reachable when a
 * health-check endpoint's AllConnected flag is true.
 */
using System;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using System.Threading.Tasks;
using Xamarin.Forms;
using Polly;
using Xamarin.Essentials;
using System.Net.Http;
using Newtonsoft.Json;
using Brasalia.Core;
using Brasalia.Core.Api;
using System.Net;
using App.Platform.Api.Network;
using App.Platform.Ioc;
using App.Platform.Services;

namespace App.Platform.Services
{
    public class ConnectivityService
    {
        /// <summary>
        /// Any access level other than None counts as available, so local-only or constrained
        /// access also passes.
        /// </summary>
        public bool IsInternetAvailable => Connectivity.NetworkAccess != NetworkAccess.None;

        public ConnectivityStatus CurrentConnectivityStatus { get; set; }

        public Action<ConnectivityStatus> ConnectivityStatusChanged { get; set; }

        /// <summary>
        /// OnConnectivityChanged completes this when access returns, then replaces it so the next
        /// WaitInternetConnection call gets a pending task again.
        /// </summary>
        TaskCompletionSource<bool> _tcsInternetConnection = new TaskCompletionSource<bool>();
        TaskCompletionSource<bool> _tcsServerAvailability = new TaskCompletionSource<bool>();

        public readonly HttpStatusCode[] HttpStatusCodesWorthRetrying =
        {
            HttpStatusCode.ServiceUnavailable, // 503
            HttpStatusCode.GatewayTimeout // 504
        };

        public ConnectivityService()
        {
            // Subscribe
            Connectivity.ConnectivityChanged += OnConnectivityChanged;
        }

        // Note: use this for check server availability on initial call when There is no server connection
        public async Task WaitingServerAvailability()
        {
            // A ServerInvalid status means another call is already polling, so this one first
            // waits for that poll to finish.
            if (CurrentConnectivityStatus == ConnectivityStatus.ServerInvalid)
            {
                await _tcsServerAvailability.Task;
            }
            else
            {
                CurrentConnectivityStatus = ConnectivityStatus.ServerInvalid;
            }

            ConnectivityStatusChanged?.Invoke(CurrentConnectivityStatus);

            // Runs on a thread-pool thread and blocks on each check with Result. It retries every
            // 30 seconds while the check returns false, with no retry limit.
            _ = Task.Run(() =>
            {
                Policy
                .HandleResult<bool>(res => !res)
                .WaitAndRetryForever(retryAttempt => TimeSpan.FromSeconds(30))
                .Execute(()=> CheckIsServerAvailable().Result);
                _tcsServerAvailability.TrySetResult(true);
                _tcsServerAvailability = new TaskCompletionSource<bool>();
            });

            await _tcsServerAvailability.Task;

            // The Ok status and its notification are queued to the main thread, so they can arrive
            // after this method's awaiters have resumed.
            Device.BeginInvokeOnMainThread(() =>
            {
                CurrentConnectivityStatus = ConnectivityStatus.Ok;
                ConnectivityStatusChanged?.Invoke(CurrentConnectivityStatus);
            });
        }

        public Task WaitInternetConnection()
        {
            if (!IsInternetAvailable)
            {
                CurrentConnectivityStatus = ConnectivityStatus.NoInternet;
                ConnectivityStatusChanged?.Invoke(CurrentConnectivityStatus);
                // The returned task stays pending until OnConnectivityChanged sees access
                // restored.
                return _tcsInternetConnection.Task;
            }
            return Task.FromResult(true);
        }

        public async Task<bool> CheckIsServerAvailable()
        {
            try
            {
                var serviceClient = Resolver.Resolve<IServiceClient>();
                // The path is appended directly to AbsoluteUri, so the configured base URI must
                // end with a slash for the path to join correctly.
                var completeUrl = $"{serviceClient.BaseUri.AbsoluteUri}api/unified/healthcheck";

                using (var httpClient = new HttpClient())
                {
                    var response = await httpClient.GetAsync(completeUrl);
                    var data = await response.Content.ReadAsStringAsync();
                    var health = JsonConvert.DeserializeObject<HealthCheckModel>(data);
                    // The HTTP status code is not checked. A missing body or flag yields false,
                    // and the catch below turns any exception from resolving, requesting or JSON
                    // parsing into false.
                    return health?.AllConnected ?? false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        void OnConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            if (e.NetworkAccess != NetworkAccess.None)
            {
                // On regaining access, a server-invalid state becomes InternetOkServerInvalid and
                // any other state becomes Ok.
                CurrentConnectivityStatus = CurrentConnectivityStatus == ConnectivityStatus.ServerInvalid ? ConnectivityStatus.InternetOkServerInvalid : ConnectivityStatus.Ok;

                ConnectivityStatusChanged?.Invoke(CurrentConnectivityStatus);
                _tcsInternetConnection.TrySetResult(true);
                _tcsInternetConnection = new TaskCompletionSource<bool>();
            }
            else
            {
                // On loss only the NoInternet notification fires, and CurrentConnectivityStatus
                // keeps its previous value.
                ConnectivityStatusChanged?.Invoke(ConnectivityStatus.NoInternet);
            }
        }
    }
}
