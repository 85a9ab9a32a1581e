/*
 * Signs a user up by posting the sign-up request, or an empty one when null is passed, to the
 * sessions endpoint and returning the typed reply.
 */
using Member.Base.Api.Models.Sessions.SignUp;
using Brasalia.Core.Api;
using System.Net.Http;
using System.Threading.Tasks;

namespace Member.Base.Api.Controllers
{
    public class SessionsController : App.Platform.Api.Controller
    {
        public async Task<DataResponseModel<Response>> SignUpAsync(Request request = null)
        {
            if (request is null) request = new Request();

            var endpoint = $"/api/unified/sessions/sign_up.json";

            return await SendAsync<Request, Response>(endpoint, HttpMethod.Post, request);
        }
    }
}
