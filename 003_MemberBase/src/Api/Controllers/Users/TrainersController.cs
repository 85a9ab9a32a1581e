/*
 * Lists trainers or shows one by id, both with GET. IndexAsync accepts an optional cancellation
 * source, while ShowAsync takes the base RequestMessage and builds an id path.
 */
using Member.Base.Api.Models.Trainers.Index;
using Brasalia.Core.Api;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Member.Base.Api.Controllers.Users
{
    public class TrainersController : App.Platform.Api.Controller
    {
        public async Task<DataResponseModel<Response>> IndexAsync(Request request, CancellationTokenSource cts = null)
        {
            // Request has no default value, but an explicit null is still replaced by an empty
            // Request.
            if (request is null) request = new Request();

            var endpoint = $"/api/unified/users/trainers.json";

            return await SendAsync<Request, Response>(endpoint, HttpMethod.Get, request, cts);
        }

        public async Task<DataResponseModel<Models.Trainers.Show.Response>> ShowAsync(long id, RequestMessage request = null)
        {
            if (request is null) request = new RequestMessage();

            // Id 3 gives /api/unified/users/trainers/3.json.
            var endpoint = $"/api/unified/users/trainers/{id}.json";

            return await SendAsync<RequestMessage, Models.Trainers.Show.Response>(endpoint, HttpMethod.Get, request);
        }
    }
}
