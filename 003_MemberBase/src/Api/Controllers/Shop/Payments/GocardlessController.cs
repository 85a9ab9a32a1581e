/*
 * Posts a Gocardless subscribe request to the shop payments endpoint and returns the typed reply.
 * An empty request is substituted when null is passed.
 */
using Member.Base.Api.Models.Gocardless.Subscribe;
using Brasalia.Core.Api;
using System.Net.Http;
using System.Threading.Tasks;

namespace Member.Base.Api.Controllers.Shop.Payments
{
    public class GocardlessController : App.Platform.Api.Controller
    {
        public async Task<DataResponseModel<Response>> SubscribeAsync(Request request = null)
        {
            if (request is null) request = new Request();

            var endpoint = $"/api/unified/shop/payments/gocardless/subscribe.json";

            return await SendAsync<Request, Response>(endpoint, HttpMethod.Post, request);
        }
    }
}
