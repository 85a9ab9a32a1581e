/*
 * Lists content provider categories with a GET to the shop products endpoint. A null request is
 * replaced by an empty one before the inherited SendAsync is called.
 */
using Member.Base.Api.Models.ContentProviderCategories.Index;
using Brasalia.Core.Api;
using System.Net.Http;
using System.Threading.Tasks;

namespace Member.Base.Api.Controllers.Shop.Products
{
    public class ContentProviderCategoriesController : App.Platform.Api.Controller
    {
        public async Task<DataResponseModel<Response>> IndexAsync(Request request = null)
        {
            if (request is null) request = new Request();

            var endpoint = $"/api/unified/shop/products/content_provider_categories.json";

            return await SendAsync<Request, Response>(endpoint, HttpMethod.Get, request);
        }
    }
}
