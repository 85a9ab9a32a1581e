/*
 * Posts a cash checkout request to the shop payments endpoint and returns the typed reply.
 */
using Member.Base.Api.Models.Shop.Payments.Cash.Checkout;
using Brasalia.Core.Api;
using System.Net.Http;
using System.Threading.Tasks;

namespace Member.Base.Api.Controllers.Shop.Payments
{
    public class CashController : App.Platform.Api.Controller
    {
        public async Task<DataResponseModel<Response>> CheckoutAsync(Request request)
        {
            // No empty request is substituted here, so the caller's argument is forwarded as
            // given.
            var endpoint = $"/api/unified/shop/payments/cash/checkout.json";

            return await SendAsync<Request, Response>(endpoint, HttpMethod.Post, request);
        }
    }
}
