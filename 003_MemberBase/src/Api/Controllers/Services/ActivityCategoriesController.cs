/*
 * Fetches the available activity categories with a GET to the unified services endpoint. When no
 * request is given, it substitutes a fresh request object before calling the inherited SendAsync.
 */
using Brasalia.Core.Api;
using App.Platform.Api;
using Request = Member.Base.Api.Models.ActivityCategories.Index.Request;
using Response = Member.Base.Api.Models.ActivityCategories.Index.Response;
using System.Threading.Tasks;
using System.Net.Http;

namespace Member.Base.Api.Controllers.Services
{
	public class ActivityCategoriesController : Controller
	{
		/// <summary>
		/// Get all available activity categories.
		/// </summary>
		public async Task<DataResponseModel<Response>> IndexAsync(Request request = null)
		{
			if (request == null) { request = new Request(); }
			string url = "/api/unified/services/activity_categories.json";
			return await SendAsync<Request, Response>(url, HttpMethod.Get, request);
		}
	}
}
