/*
 * Submits user feedback by posting the create request, or an empty one when null is passed, to the
 * feedback endpoint with the optional cancellation source, and returns the typed reply.
 */
using Member.Base.Api.Models.Feedbacks.Create;
using Brasalia.Core.Api;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Member.Base.Api.Controllers.Users
{
    public class FeedbackController : App.Platform.Api.Controller
    {
        public async Task<DataResponseModel<Response>> CreateAsync(Request request = null, CancellationTokenSource cts = null)
        {
            if (request is null) request = new Request();

            var endpoint = $"/api/unified/users/feedback.json";

            return await SendAsync<Request, Response>(endpoint, HttpMethod.Post, request, cts);
        }
    }
}
