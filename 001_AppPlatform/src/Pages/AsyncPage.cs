/*
 * Gives a page a load cycle driven by an intent object. SetIntent stores the intent, runs
 * OnIntentSet and starts ReloadContent, which sets IsRefreshing, calls OnPageLoading and cancels
 * earlier token sources. It then awaits LoadPageAsync or LoadOfflinePage, depending on
 * connectivity. After that it queues OnPageLoaded on the main thread and falls back to
 * OnPageFailed when a step throws. Token sources from GenerateCts are kept in MapCts until the
 * next reload or Destroy cancels and disposes them. OnAppearing tells the first appearance apart
 * from later ones, so subclasses override hooks rather than the cycle itself.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using App.Platform.Extensions;
using App.Platform.Ioc;
using App.Platform.Localization;
using App.Platform.Providers;
using App.Platform.Services;
using Brasalia.Core.Api;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace App.Platform.Pages
{
    public abstract class AsyncPage<TIntent> : AsyncPage<TIntent, RequestMessage>
    {
        protected AsyncPage() { }
    }

    public abstract class AsyncPage<TIntent, TRequest> : ContentPage, IAsyncPage where TRequest : RequestMessage
    {
        private bool _isRefreshing;

        protected TIntent Intent { get; set; }

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => this.SetField(ref _isRefreshing, value);
        }

        protected bool IsInited { get; private set; }

        protected Dictionary<string, CancellationTokenSource> MapCts { get; private set; }

        public void SetIntent(object intent)
        {
            // The cast throws when intent is not a TIntent. OnIntentSet runs before the load
            // starts, so overrides can read Intent while loading.
            Intent = (TIntent)intent;
            OnIntentSet();
            ReloadContent();

            if (UsePullToRefresh)
            {
                // The pull-to-refresh spinner follows IsRefreshing, and a pull reruns the same
                // ReloadContent cycle.
                RefreshView.SetBinding(RefreshView.IsRefreshingProperty, nameof(IsRefreshing));
                RefreshView.Command = new Command(ReloadContent);
            }
        }

        public void ForceReload()
        {
            ReloadContent();
        }

        public virtual void Destroy()
        {
            CancelCts();
        }

        /// <summary>
        /// This is async void, so callers cannot await it. Exceptions from the load path are caught
        /// here and sent to OnPageFailed instead of escaping.
        /// </summary>
        protected async void ReloadContent()
        {
            IsRefreshing = true;
            try
            {
                OnPageLoading();
                // Cancelling before the new load means tokens from an earlier, still-running load
                // are cancelled and cannot be reused.
                CancelCts();

                await (Resolver.Resolve<ConnectivityService>().IsInternetAvailable
                    ? LoadPageAsync()
                    : LoadOfflinePage());

                IsRefreshing = false;
                // OnPageLoaded is queued on the main thread. If it throws, OnPageFailed runs; if
                // that also throws, the inner call without a callback logs the error and pops the
                // page.
                CoverPageException(OnPageLoaded, (e) =>
                {
                    CoverPageException(() =>
                    {
                        OnPageFailed(e);
                    });
                });
            }
            catch (Exception e)
            {
                IsRefreshing = false;
                CoverPageException(() =>
                {
                    OnPageFailed(e);
                });
            }
        }

        /// <summary>
        /// This queues the method with BeginInvokeOnMainThread and returns before it runs. A throw
        /// goes to faultCallback, or, when there is none, is logged and ends with a non-animated
        /// pop of the page.
        /// </summary>
        private void CoverPageException(Action method, Action<Exception> faultCallback = null)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    method.Invoke();
                }
                catch (Exception e)
                {
                    if (faultCallback == null)
                    {
                        Resolver.Resolve<ILoggingServiceProvider>().Error(e);
                        NavigationService.PopAsync(animated: false);
                    }
                    else
                    {
                        faultCallback(e);
                    }
                }
            });
        }

        protected virtual void OnIntentSet()
        {
        }

        /// <summary>
        /// The base returns default, which is null for the reference-type constraint.
        /// </summary>
        protected virtual TRequest PrepareRequest()
        {
            return default;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (IsInited)
                OnPageReappearing();
            else
                OnFirstAppearing();

            // The flag is set after the hooks, so the first call sees false and runs
            // OnFirstAppearing, and every later call runs OnPageReappearing.
            IsInited = true;
        }

        protected virtual Task LoadPageAsync()
        {
            return Task.FromResult(true);
        }

        protected virtual Task LoadOfflinePage()
        {
            return Task.FromResult(true);
        }

        protected virtual void OnPageLoading()
        {
        }

        protected virtual void OnPageFailed(Exception exception = null)
        {
            if (exception != null)
                Resolver.Resolve<ILoggingServiceProvider>().Error(exception);
        }

        protected virtual void OnPageLoaded()
        {
        }

        protected virtual void OnPageReappearing()
        {
        }

        protected virtual void OnFirstAppearing()
        {
        }

        /// <summary>
        /// Each source is stored under a fresh GUID key, so keys do not collide. The map owns the
        /// source, and CancelCts will dispose it.
        /// </summary>
        protected CancellationTokenSource GenerateCts()
        {
            MapCts ??= new Dictionary<string, CancellationTokenSource>();
            var cts = new CancellationTokenSource();
            MapCts.Add(Guid.NewGuid().ToString(), cts);
            return cts;
        }

        /// <summary>
        /// Every tracked source is cancelled and then disposed, and the map is emptied. Sources
        /// handed out earlier are therefore disposed after this runs.
        /// </summary>
        private void CancelCts()
        {
            if (MapCts == null) return;
            foreach (var kvp in MapCts)
            {
                kvp.Value.Cancel();
                kvp.Value.Dispose();
            }
            MapCts.Clear();
        }
    }
}
