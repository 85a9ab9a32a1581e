/*
 * Wraps two read-only directory endpoints. Each method replaces a null request with an empty one,
 * builds the path and passes endpoint, GET and request to the inherited SendAsync, returning its
 * DataResponseModel.
 */
using Brasalia.Core.Api;
using Member.Base.Api.Models.Directories.Index;
using System.Net.Http;
using System.Threading.Tasks;

namespace Member.Base.Api.Controllers
{
    public class DirectoriesController : App.Platform.Api.Controller
    {
        public async Task<DataResponseModel<Response>> IndexAsync(Request request = null)
        {
            if (request is null) request = new Request();

            var endpoint = $"/api/unified/directories.json";

            return await SendAsync<Request, Response>(endpoint, HttpMethod.Get, request);
        }

        public async Task<DataResponseModel<Models.Directories.Show.Response>> ShowAsync(long id, RequestMessage request = null)
        {
            if (request is null) request = new RequestMessage();

            // The id goes straight into the path, so id 7 gives /api/unified/directories/7.json.
            var endpoint = $"/api/unified/directories/{id}.json";

            return await SendAsync<RequestMessage, Models.Directories.Show.Response>(endpoint, HttpMethod.Get, request);
        }
    }
}
