// Stand-in for ModernHttpClient, which no registry here serves: the "native" handler is .NET's HttpClientHandler
// and the cookie handler its CookieContainer, so cookies set or received go out with later requests.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace ModernHttpClient
{
    public delegate void ProgressDelegate(long bytes, long totalBytes, long totalBytesExpected);

    public class TLSConfig
    {
    }

    public class NativeCookieHandler
    {
        internal CookieContainer Container { get; } = new CookieContainer();

        public List<Cookie> Cookies => Container.GetAllCookies().Where(c => !c.Expired).ToList();

        public void SetCookie(Cookie cookie)
        {
            Container.Add(cookie);
        }

        public void DeleteCookies()
        {
            foreach (Cookie cookie in Container.GetAllCookies())
            {
                cookie.Expired = true;
            }
        }
    }

    public class NativeMessageHandler : HttpClientHandler
    {
        private readonly ConcurrentDictionary<HttpRequestMessage, ProgressDelegate> _progress = new ConcurrentDictionary<HttpRequestMessage, ProgressDelegate>();

        public NativeMessageHandler()
        {
        }

        /// <summary>
        /// throwOnCaptiveNetwork and tlsConfig are ignored in this stub, so no captive-network
        /// check or TLS setting applies, unlike the library's handler, which uses them for that.
        /// </summary>
        public NativeMessageHandler(bool throwOnCaptiveNetwork, TLSConfig tlsConfig, NativeCookieHandler cookieHandler = null, IWebProxy proxy = null)
        {
            if (cookieHandler != null)
            {
                CookieContainer = cookieHandler.Container;
            }

            if (proxy != null)
            {
                Proxy = proxy;
            }
        }

        /// <summary>
        /// HttpClientHandler keeps no cache, so there is nothing to turn off.
        /// </summary>
        public bool DisableCaching { get; set; }

        public TimeSpan? Timeout { get; set; }

        public void RegisterForProgress(HttpRequestMessage request, ProgressDelegate callback)
        {
            _progress[request] = callback;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            if (Timeout.HasValue)
            {
                cts.CancelAfter(Timeout.Value);
            }

            var response = await base.SendAsync(request, cts.Token);
            if (_progress.TryRemove(request, out var progress))
            {
                // Progress is told once, when the whole body has arrived.
                await response.Content.LoadIntoBufferAsync();
                var length = response.Content.Headers.ContentLength ?? 0;
                // Without a Content-Length header the single call reports 0 for every argument,
                // where the library reports bytes as they are read.
                progress(length, length, length);
            }

            return response;
        }
    }
}
