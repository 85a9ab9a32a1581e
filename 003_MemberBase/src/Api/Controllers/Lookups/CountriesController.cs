/*
 * Fetches the country lookup list with a GET through the inherited SendAsync, using the plain
 * RequestMessage type as the request.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using App.Platform.Api;
using Brasalia.Core.Api;
using MemberApi = Member.Base.Api.Models.Countries;

namespace Member.Base.Api.Controllers.Lookups {
	public class CountriesController : Controller {

		public async Task<DataResponseModel<MemberApi.Index.Response>> IndexAsync(RequestMessage request = null) {
			// A null argument becomes a bare RequestMessage.
			if (request == null) {
				request = new RequestMessage();
			}

			var route = "/api/unified/lookups/countries.json";
			return await SendAsync<RequestMessage, MemberApi.Index.Response>(route, HttpMethod.Get, request);
		}

	}
}
