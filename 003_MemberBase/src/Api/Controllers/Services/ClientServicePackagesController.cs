/*
 * Wraps client service package calls: listing and showing packages with GET, and pausing or
 * unpausing the installments of one package with PUT. Each method replaces a null request with a
 * new one and passes the URL, the method and the request to the inherited SendAsync. The id-based
 * calls put the package id in the path.
 */
using Brasalia.Core.Api;
using App.Platform.Api;
using RequestPauseInstallments = Member.Base.Api.Models.ClientServicePackages.PauseInstallments.Request;
using ResponsePauseInstallments = Member.Base.Api.Models.ClientServicePackages.PauseInstallments.Response;
using ResponseShow = Member.Base.Api.Models.ClientServicePackages.Show.Response;
using ResponseUnpauseInstallments = Member.Base.Api.Models.ClientServicePackages.UnpauseInstallments.Response;
using ResponseIndex = Member.Base.Api.Models.ClientServicePackages.Index.Response;
using RequestIndex = Member.Base.Api.Models.ClientServicePackages.Index.Request;
using System.Threading.Tasks;
using System.Net.Http;

namespace Member.Base.Api.Controllers.Services
{
	public class ClientServicePackagesController : Controller
	{
		/// <summary>
		/// Pause installments for a client service package.
		/// </summary>
		public async Task<DataResponseModel<ResponsePauseInstallments>> PauseInstallmentsAsync(long id, RequestPauseInstallments request = null)
		{
			if (request == null) { request = new RequestPauseInstallments(); }
			string url = $"/api/unified/services/client_service_packages/{id}/pause_installments.json";
			// Pausing sends its own request type. Unpausing below takes only a plain
			// RequestMessage, so it carries no pause-specific fields and names the package only
			// through the path.
			return await SendAsync<RequestPauseInstallments, ResponsePauseInstallments>(url, HttpMethod.Put, request);
		}

		/// <summary>
		/// Unpause paused installments for a client service package.
		/// </summary>
		public async Task<DataResponseModel<ResponseUnpauseInstallments>> UnpauseInstallmentsAsync(long id, RequestMessage request = null)
		{
			if (request == null) { request = new RequestMessage(); }
			string url = $"/api/unified/services/client_service_packages/{id}/unpause_installments.json";
			return await SendAsync<RequestMessage, ResponseUnpauseInstallments>(url, HttpMethod.Put, request);
		}

		/// <summary>
		/// Get all of a client's service packages.
		/// </summary>
		public async Task<DataResponseModel<ResponseIndex>> IndexAsync(RequestIndex request = null)
		{
			if (request == null) { request = new RequestIndex(); }
			string url = "/api/unified/services/client_service_packages.json";
			// Listing uses the collection path without an id, and whatever the RequestIndex holds
			// is passed on as given.
			return await SendAsync<RequestIndex, ResponseIndex>(url, HttpMethod.Get, request);
		}

		/// <summary>
		/// Get the details for a single client service package.
		/// </summary>
		public async Task<DataResponseModel<ResponseShow>> ShowAsync(long id, RequestMessage request = null)
		{
			if (request == null) { request = new RequestMessage(); }
			string url = $"/api/unified/services/client_service_packages/{id}.json";
			// A show request defaults to an empty RequestMessage, and the id in the path selects
			// the package. For example, id 7 gives client_service_packages/7.json.
			return await SendAsync<RequestMessage, ResponseShow>(url, HttpMethod.Get, request);
		}
	}
}
