/*
 * Covers the identity endpoints: listing users, listing identities, creating an identity with POST
 * and updating one with PUT by id. Every method swaps a null request for an empty model, builds a
 * fixed or id-based path and forwards it to the inherited SendAsync with the verb and the optional
 * cancellation source.
 */
using Member.Base.Api.Models.Identities.Users;
using Brasalia.Core.Api;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Member.Base.Api.Controllers
{
    public class IdentityController : App.Platform.Api.Controller
    {
        public async Task<DataResponseModel<Response>> UsersAsync(Request request = null, CancellationTokenSource cts = null)
        {
            if (request is null) request = new Request();

            var endpoint = $"/api/unified/identity/users.json";

            return await SendAsync<Request, Response>(endpoint, HttpMethod.Get, request, cts);
        }

        public async Task<DataResponseModel<Models.Identities.Response>> IdentitiesAsync(Models.Identities.Request request = null, CancellationTokenSource cts = null)
        {
            // IdentitiesAsync and CreateAsync share /api/unified/identity.json, so only the HTTP
            // verb tells the two calls apart: GET here and POST below.
            if (request is null) request = new Models.Identities.Request();

            var endpoint = $"/api/unified/identity.json";

            return await SendAsync<Models.Identities.Request, Models.Identities.Response>(endpoint, HttpMethod.Get, request, cts);
        }

        public async Task<DataResponseModel<Models.Identities.Create.Response>> CreateAsync(Models.Identities.Create.Request request = null, CancellationTokenSource cts = null)
        {
            if (request is null) request = new Models.Identities.Create.Request();

            var endpoint = $"/api/unified/identity.json";

            return await SendAsync<Models.Identities.Create.Request, Models.Identities.Create.Response>(
                endpoint, HttpMethod.Post, request, cts);
        }

        public async Task<DataResponseModel<Models.Identities.Create.Response>> UpdateAsync(long id, 
            Models.Identities.Update.Request request = null, CancellationTokenSource cts = null)
        {
            if (request is null) request = new Models.Identities.Update.Request();

            // Only updates put the id in the path, so id 15 yields /api/unified/identity/15.json,
            // sent with PUT.
            var endpoint = $"/api/unified/identity/{id}.json";

            return await SendAsync<Models.Identities.Update.Request, Models.Identities.Create.Response>(endpoint, 
                HttpMethod.Put, request, cts);
        }
    }
}
