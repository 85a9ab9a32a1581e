/*
 * Adds a token header to each outgoing HTTP request on top of the native message handler. It also
 * turns cookies on, turns caching off and sets a 65-second timeout.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using ModernHttpClient;

namespace App.Platform.Api.Network
{
    public class BrasaliaMessageHandler : NativeMessageHandler
    {
        private readonly Func<Task<string>> _authorization;

        public BrasaliaMessageHandler(Func<Task<string>> authorization, NativeCookieHandler cookieHandler) : base(false, new TLSConfig(), cookieHandler, null)
        {
            UseCookies = true;
            DisableCaching = true;
            Timeout = TimeSpan.FromSeconds(65);

            _authorization = authorization;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // The delegate is awaited on every send, so each request gets the current token; a
            // null or empty token leaves the header off, but the request is still sent.
            var token = await _authorization();
            if (!string.IsNullOrEmpty(token))
            {
                request.Headers.Add("X-Brasalia-Token", token);
            }

            return await base.SendAsync(request, cancellationToken);
        }
    }
}
