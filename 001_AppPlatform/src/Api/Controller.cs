/*
 * Wraps calls to the resolved service client so callers get a typed response model back. The two
 * shorter overloads both feed into the three-type-argument overload, and the void case passes no
 * request body. A JsonClientException is turned into the response model it carries, unless a
 * page-loading method is on the call stack, in which case it is rethrown.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using App.Platform.Api.Network;
using App.Platform.Exceptions;
using App.Platform.Ioc;
using Brasalia.Core.Api;

namespace App.Platform.Api
{
    public class Controller
    {
        /// <summary>
        /// Resolved on every access, not stored in a field.
        /// </summary>
        protected IServiceClient ServiceClient => Resolver.Resolve<IServiceClient>();

        protected async Task SendAsync(string path, HttpMethod method, CancellationTokenSource cts = null)
        {
            // The response model is discarded, so this overload only waits for the call to finish.
            await SendAsync<ResponseMessage>(path, method, cts);
        }

        protected Task<DataResponseModel<TResultMessage>> SendAsync<TResultMessage>(string path, HttpMethod method, CancellationTokenSource cts = null)
            where TResultMessage : ResponseMessage
        {
            // IVoidMessage with a null request marks a call that has no body.
            return SendAsync<IVoidMessage, TResultMessage>(path, method, null, cts);
        }
        
        protected async Task<DataResponseModel<TResultMessage>> SendAsync<TRequestMessage, TResultMessage>(string path, HttpMethod method, TRequestMessage requestMessage, CancellationTokenSource cts = null, bool cached = false)
            where TResultMessage : ResponseMessage
        {
            // Captured before the await, while the caller's stack is still intact. Detection
            // matches the method name "LoadPageAsync" or its async state machine type.
            var loadPageFrame = new System.Diagnostics.StackTrace().GetFrames()?.FirstOrDefault(x => x.GetMethod()?.Name == "LoadPageAsync" || (x.GetMethod()?.DeclaringType?.Name?.StartsWith("<LoadPageAsync>", StringComparison.Ordinal) ?? false));

            try
            {
                // The cached flag is passed straight through to the service client.
                return await ServiceClient.SendAsyncNew<TRequestMessage, TResultMessage>(path, method, requestMessage, cts, cached);
            }
            catch (JsonClientException e)
            {
                // When loading page, any API errors are non-ignorable, so just pass it along
                if (loadPageFrame != null)
                {
                    throw;
                }

                // The 'as' cast yields null when the carried model is null or of another type, so
                // callers can get null here.
                return e.ResponseModel as DataResponseModel<TResultMessage>;
            }
        }
    }
}
