/*
 * Makes two POST calls to the shop, a purchase and a subscription, each with its own request and
 * response models from the Purchase and Subscribe namespaces. A null argument becomes an empty
 * model before the path and verb are passed to the inherited SendAsync.
 */
using Member.Base.Api.Models.Shop.Purchase;
using Brasalia.Core.Api;
using System.Net.Http;
using System.Threading.Tasks;

namespace Member.Base.Api.Controllers.Shop
{
    public class ShopController : App.Platform.Api.Controller
    {
        /// <summary>
        /// Purchase Any Item From the Shop
        /// </summary>
        public async Task<DataResponseModel<Response>> PurchaseAsync(Request request = null)
        {
            if (request is null) request = new Request();

            var endpoint = $"/api/unified/shop/shop/purchase.json";

            return await SendAsync<Request, Response>(endpoint, HttpMethod.Post, request);
        }

        public async Task<DataResponseModel<Models.Shop.Subscribe.Response>> SubscribeAsync(Models.Shop.Subscribe.Request request = null)
        {
            if (request is null) request = new Models.Shop.Subscribe.Request();

            var endpoint = $"/api/unified/shop/shop/subscribe.json";

            return await SendAsync<Models.Shop.Subscribe.Request, Models.Shop.Subscribe.Response>(endpoint, HttpMethod.Post, request);
        }
    }
}
