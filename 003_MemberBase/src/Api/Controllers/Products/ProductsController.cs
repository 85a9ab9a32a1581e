/*
 * Wraps the product endpoints of the unified API. One call lists top-up products from a
 * caller-built request, and the other fetches a single product by id. Both pass a URL, GET and a
 * request object to the inherited SendAsync and return its typed result.
 */
using Brasalia.Core.Api;
using App.Platform.Api;
using ResponseIndex = Member.Base.Api.Models.Serialize.Products.Index.Response;
using ResponseShow = Member.Base.Api.Models.Serialize.Products.Show.Response;
using RequestIndex = Member.Base.Api.Models.Serialize.Products.Index.Request;
using System.Threading.Tasks;
using System.Net.Http;

namespace Member.Base.Api.Controllers.Products
{
	public class ProductsController : Controller
	{
		/// <summary>
		/// Get available products.
		/// </summary>
		public async Task<DataResponseModel<ResponseIndex>> IndexAsync(RequestIndex request)
		{
			string url = "/api/unified/products/topup_products.json";
			return await SendAsync<RequestIndex, ResponseIndex>(url, HttpMethod.Get, request);
		}

		/// <summary>
		/// Get the details for a single product.
		/// </summary>
		public async Task<DataResponseModel<ResponseShow>> ShowAsync(long id)
		{
			// Apart from the id formatted into the path, only an empty RequestMessage is passed
			// along.
			string url = $"/api/unified/products/topup_products/{id}.json";
			return await SendAsync<RequestMessage, ResponseShow>(url, HttpMethod.Get, new RequestMessage());
		}
	}
}
