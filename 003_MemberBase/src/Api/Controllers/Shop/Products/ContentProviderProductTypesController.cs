/*
 * Lists content provider product types with a GET. It takes the base RequestMessage rather than a
 * dedicated request model and defaults to an empty one when null is passed.
 */
using Member.Base.Api.Models.ContentProviderProductTypes.Index;
using Brasalia.Core.Api;
using System.Net.Http;
using System.Threading.Tasks;

namespace Member.Base.Api.Controllers.Shop.Products
{
    public class ContentProviderProductTypesController : App.Platform.Api.Controller
    {
        public async Task<DataResponseModel<Response>> IndexAsync(RequestMessage request = null)
        {
            if (request is null) request = new RequestMessage();

            var endpoint = $"/api/unified/shop/products/content_provider_product_types.json";

            return await SendAsync<RequestMessage, Response>(endpoint, HttpMethod.Get, request);
        }
    }
}
