/*
 * Fetches all available service categories with a GET to the unified services endpoint. A missing
 * request is replaced by a fresh one before the call to the inherited SendAsync.
 */
using Brasalia.Core.Api;
using App.Platform.Api;
using Request = Member.Base.Api.Models.ServiceCategories.Index.Request;
using Response = Member.Base.Api.Models.ServiceCategories.Index.Response;
using System.Threading.Tasks;
using System.Net.Http;

namespace Member.Base.Api.Controllers.Services
{
	public class ServiceCategoriesController : Controller
	{
		/// <summary>
		/// Get all available service categories.
		/// </summary>
		public async Task<DataResponseModel<Response>> IndexAsync(Request request = null)
		{
			if (request == null) { request = new Request(); }
			string url = "/api/unified/services/service_categories.json";
			return await SendAsync<Request, Response>(url, HttpMethod.Get, request);
		}
	}
}
