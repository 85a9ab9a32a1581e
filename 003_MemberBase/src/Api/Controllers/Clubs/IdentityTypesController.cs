/*
 * Fetches the club identity types with a GET through the inherited SendAsync and also passes along
 * an optional CancellationTokenSource from the caller.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using App.Platform.Api;
using CoreApi = Brasalia.Core.Api;
using MemberApi = Member.Base.Api.Models.Clubs;

namespace Member.Base.Api.Controllers.Clubs {
	public class IdentityTypesController : Controller {

		/// <summary>
		/// cts defaults to null and is handed to SendAsync unchanged, together with the request.
		/// </summary>
		public async Task<CoreApi.DataResponseModel<MemberApi.IdentityTypes.Response>> IdentityTypesAsync(MemberApi.IdentityTypes.Request request = null, CancellationTokenSource cts = null) {
			// A missing request is replaced by an empty one before sending.
			if (request == null) {
				request = new MemberApi.IdentityTypes.Request();
			}

			var route = "/api/unified/clubs/identity_types.json";
			return await SendAsync<MemberApi.IdentityTypes.Request, MemberApi.IdentityTypes.Response>(route, HttpMethod.Get, request, cts);
		}

	}
}
