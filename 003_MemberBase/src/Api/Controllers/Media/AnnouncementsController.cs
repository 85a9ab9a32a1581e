/*
 * Reads media announcements: IndexAsync lists them with a cancellable GET that always sets cached
 * to true, and ShowAsync fetches one by id with a plain RequestMessage and no caching flag.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using App.Platform.Api;
using Brasalia.Core.Api;
using MemberApi = Member.Base.Api.Models.Announcements;

namespace Member.Base.Api.Controllers.Media {
	public class AnnouncementsController : Controller {

		public async Task<DataResponseModel<MemberApi.Index.Response>> IndexAsync(MemberApi.Index.Request request, CancellationTokenSource cts = null) {
			// request has no default value, but a null one is still replaced by an empty request.
			if (request == null) {
				request = new MemberApi.Index.Request();
			}

			var route = "/api/unified/media/announcements.json";
			return await SendAsync<MemberApi.Index.Request, MemberApi.Index.Response>(route, HttpMethod.Get, request, cts, cached: true);
		}

		public async Task<DataResponseModel<MemberApi.Show.Response>> ShowAsync(long id, RequestMessage request = null) {
			if (request == null) {
				request = new RequestMessage();
			}

			// The id goes into the path; for example, id 42 gives
			// /api/unified/media/announcements/42.json.
			var route = $"/api/unified/media/announcements/{id}.json";
			return await SendAsync<RequestMessage, MemberApi.Show.Response>(route, HttpMethod.Get, request);
		}

	}
}
