/*
 * Contract of the HTTP client behind the API controllers. It exposes the base URI and cookies, can
 * be rebuilt through ResetClient, and sends typed requests to a path. Results come wrapped in a
 * DataResponseModel whose type must derive from ResponseMessage.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Brasalia.Core.Api;

namespace App.Platform.Api.Network
{
    public interface IServiceClient
    {
        Uri BaseUri { get; }

        List<Cookie> Cookies { get; }

        void ResetClient(bool debug = false);

        string SerializeResponse(object response);

        Task<DataResponseModel<TResultMessage>> SendAsyncNew<TRequestMessage, TResultMessage>(string path, HttpMethod method, TRequestMessage requestMessage, CancellationTokenSource cts = null, bool cached = false)
            where TResultMessage : ResponseMessage;
    }
}
