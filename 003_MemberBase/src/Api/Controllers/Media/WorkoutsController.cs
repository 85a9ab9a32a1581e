/*
 * Reads media workouts. IndexAsync lists them and lets the caller choose cancellation and caching,
 * while ShowAsync fetches one workout by id and always passes cached as true.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using App.Platform.Api;
using Brasalia.Core.Api;
using MemberApi = Member.Base.Api.Models.Workouts;

namespace Member.Base.Api.Controllers.Media {
	public class WorkoutsController : Controller {

		public async Task<DataResponseModel<MemberApi.Index.Response>> IndexAsync(MemberApi.Index.Request request = null,
			CancellationTokenSource cts = null, bool cached = false) {
			if (request == null) {
				request = new MemberApi.Index.Request();
			}

			var route = "/api/unified/media/workouts.json";
			// cached is passed by position here, after cts, unlike the named argument used in
			// ShowAsync.
			return await SendAsync<MemberApi.Index.Request, MemberApi.Index.Response>(route, HttpMethod.Get, request, cts, cached);
		}

		public async Task<DataResponseModel<MemberApi.Show.Response>> ShowAsync(long id, RequestMessage request = null) {
			if (request == null) {
				request = new RequestMessage();
			}

			// For example, id 7 yields /api/unified/media/workouts/7.json.
			var route = $"/api/unified/media/workouts/{id}.json";
			return await SendAsync<RequestMessage, MemberApi.Show.Response>(route, HttpMethod.Get, request, cached: true);
		}

	}
}
