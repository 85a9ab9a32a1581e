/*
 * Fetches the tag list with GET in two ways. IndexAsync passes an extra true argument to
 * SendAsync, while IndexMobileAsync appends mobile=true to the query and leaves that argument out.
 */
using Member.Base.Api.Models.Tags.Index;
using Brasalia.Core.Api;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Member.Base.Api.Controllers.Tags
{
    public class TagsController : App.Platform.Api.Controller
    {
        /// <summary>
        /// There is no null check here, so the request is forwarded as given, together with the
        /// optional cancellation source.
        /// </summary>
        public async Task<DataResponseModel<Response>> IndexAsync(Request request, CancellationTokenSource cts = null)
        {
            var endpoint = $"/api/unified/tags/tags.json";

            return await SendAsync<Request, Response>(endpoint, HttpMethod.Get, request, cts, true);
        }

        public async Task<DataResponseModel<Response>> IndexMobileAsync(Request request, CancellationTokenSource cts = null)
        {
            // The mobile flag goes in the query, after the .json suffix.
            var endpoint = $"/api/unified/tags/tags.json?mobile=true";

            return await SendAsync<Request, Response>(endpoint, HttpMethod.Get, request, cts);
        }
    }
}
