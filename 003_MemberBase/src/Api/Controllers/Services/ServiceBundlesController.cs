/*
 * Fetches the available service bundles with a GET to the unified services endpoint. A null
 * request is replaced by a new one before the inherited SendAsync is called.
 */
using Brasalia.Core.Api;
using App.Platform.Api;
using Request = Member.Base.Api.Models.Bundles.Index.Request;
using Response = Member.Base.Api.Models.Bundles.Index.Response;
using System.Threading.Tasks;
using System.Net.Http;

namespace Member.Base.Api.Controllers.Services
{
	public class ServiceBundlesController : Controller
	{
		/// <summary>
		/// Get the available service bundles.
		/// </summary>
		public async Task<DataResponseModel<Response>> IndexAsync(Request request = null)
		{
			if (request == null) { request = new Request(); }
			string url = "/api/unified/services/bundles.json";
			return await SendAsync<Request, Response>(url, HttpMethod.Get, request);
		}
	}
}
