/*
 * Fetches the feed item list with a GET through the inherited SendAsync and returns the typed
 * index response.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using App.Platform.Api;
using Brasalia.Core.Api;
using MemberApi = Member.Base.Api.Models.FeedItems;

namespace Member.Base.Api.Controllers.Feed {
	public class ItemsController : Controller {

		public async Task<DataResponseModel<MemberApi.Index.Response>> IndexAsync(MemberApi.Index.Request request = null) {
			// A null argument becomes a default request, so callers may omit it.
			if (request == null) {
				request = new MemberApi.Index.Request();
			}

			var route = "/api/unified/feed/items.json";
			return await SendAsync<MemberApi.Index.Request, MemberApi.Index.Response>(route, HttpMethod.Get, request);
		}

	}
}
