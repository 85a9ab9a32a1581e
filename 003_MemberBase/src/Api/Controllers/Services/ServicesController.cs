/*
 * Reads service data from the unified API with GET: a list of services, one service by id and the
 * service colors. Null requests are replaced by new objects before each call goes to the inherited
 * SendAsync. Only ShowAsync passes a CancellationTokenSource through.
 */
using Brasalia.Core.Api;
using App.Platform.Api;
using Response = Member.Base.Api.Models.Services.Index.Response;
using ResponseColors = Member.Base.Api.Models.Services.Colors.Response;
using ResponseShow = Member.Base.Api.Models.Services.Show.Response;
using RequestIndex = Member.Base.Api.Models.Services.Index.Request;
using System.Threading;
using System.Threading.Tasks;
using System.Net.Http;

namespace Member.Base.Api.Controllers.Services
{
	public class ServicesController : Controller
	{
		/// <summary>
		/// Get all of a client's available services.
		/// </summary>
		public async Task<DataResponseModel<Response>> IndexAsync(RequestIndex request = null)
		{
			if (request == null) { request = new RequestIndex(); }
			string url = "/api/unified/services/services.json";
			return await SendAsync<RequestIndex, Response>(url, HttpMethod.Get, request);
		}

		/// <summary>
		/// Get a service that a client can purchase.
		/// </summary>
		public async Task<DataResponseModel<ResponseShow>> ShowAsync(long id, RequestMessage request = null, CancellationTokenSource cts = null)
		{
			if (request == null) { request = new RequestMessage(); }
			string url = $"/api/unified/services/services/{id}.json";
			// The optional token source is handed straight to SendAsync, so a caller can abandon a
			// pending detail fetch.
			return await SendAsync<RequestMessage, ResponseShow>(url, HttpMethod.Get, request, cts);
		}

		/// <summary>
		/// Get the colors of the services.
		/// </summary>
		public async Task<DataResponseModel<ResponseColors>> ColorsAsync(RequestIndex request = null)
		{
			// The request sent is always a newly built RequestIndex, whatever argument was passed
			// in.
			request = new RequestIndex();
			string url = "/api/unified/services/services/colors.json";
			return await SendAsync<RequestIndex, ResponseColors>(url, HttpMethod.Get, request);
		}
	}
}
