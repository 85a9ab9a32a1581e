/*
 * Reads client lists with GET from two endpoints under users/clients. LinkedAsync uses the linked
 * path and the Linked models, and IndexAsync uses the plain clients path and the Index models.
 * Both replace a null request with an empty one before calling the inherited SendAsync.
 */
using Member.Base.Api.Models.Clients.Linked;
using Brasalia.Core.Api;
using System.Net.Http;
using System.Threading.Tasks;

namespace Member.Base.Api.Controllers.Users
{
    public class ClientsController : App.Platform.Api.Controller
    {
        public async Task<DataResponseModel<Response>> LinkedAsync(Request request = null)
        {
            if (request is null) request = new Request();

            var endpoint = $"/api/unified/users/clients/linked.json";

            return await SendAsync<Request, Response>(endpoint, HttpMethod.Get, request);
        }

        public async Task<DataResponseModel<Models.Clients.Index.Response>> IndexAsync(Models.Clients.Index.Request request = null)
        {
            if (request is null) request = new Models.Clients.Index.Request();

            var endpoint = $"/api/unified/users/clients.json";

            return await SendAsync<Models.Clients.Index.Request, Models.Clients.Index.Response>(endpoint, HttpMethod.Get, request);
        }
    }
}
