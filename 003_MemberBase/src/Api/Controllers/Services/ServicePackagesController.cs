/*
 * Reads service packages from the unified API. One call lists them with a filterable request, and
 * the other shows one package by id. Both default a null request and issue a GET through the
 * inherited SendAsync.
 */
using Brasalia.Core.Api;
using App.Platform.Api;
using Request = Member.Base.Api.Models.ServicePackages.Index.Request;
using ResponseIndex = Member.Base.Api.Models.ServicePackages.Index.Response;
using ResponseShow = Member.Base.Api.Models.ServicePackages.Show.Response;
using System.Threading.Tasks;
using System.Net.Http;

namespace Member.Base.Api.Controllers.Services
{
	public class ServicePackagesController : Controller
	{
		/// <summary>
		/// Get available service packages.
		/// </summary>
		public async Task<DataResponseModel<ResponseIndex>> IndexAsync(Request request = null)
		{
			if (request == null) { request = new Request(); }
			string url = "/api/unified/services/service_packages.json";
			return await SendAsync<Request, ResponseIndex>(url, HttpMethod.Get, request);
		}

		/// <summary>
		/// Get the detailed view for a service package.
		/// </summary>
		public async Task<DataResponseModel<ResponseShow>> ShowAsync(long id, RequestMessage request = null)
		{
			if (request == null) { request = new RequestMessage(); }
			string url = $"/api/unified/services/service_packages/{id}.json";
			// The detail call needs no specific request type, so an empty RequestMessage
			// accompanies the id-bearing path.
			return await SendAsync<RequestMessage, ResponseShow>(url, HttpMethod.Get, request);
		}
	}
}
