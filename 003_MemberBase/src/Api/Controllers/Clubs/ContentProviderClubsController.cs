/*
 * Issues the content provider club lookup as a GET through the inherited SendAsync and returns its
 * typed data response.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using App.Platform.Api;
using Brasalia.Core.Api;
using MemberApi = Member.Base.Api.Models.ContentProviderClubs;

namespace Member.Base.Api.Controllers.Clubs {
	public class ContentProviderClubsController : Controller {

		public async Task<DataResponseModel<MemberApi.Lookup.Response>> LookupAsync(MemberApi.Lookup.Request request = null) {
			// Null is replaced by an empty request, so callers may omit it and SendAsync still
			// gets an object.
			if (request == null) {
				request = new MemberApi.Lookup.Request();
			}

			var route = "/api/unified/clubs/content_provider_clubs/lookup.json";
			return await SendAsync<MemberApi.Lookup.Request, MemberApi.Lookup.Response>(route, HttpMethod.Get, request);
		}

	}
}
