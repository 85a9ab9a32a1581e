/*
 * Lists, creates and deletes media diary entries with the core Diaries models. IndexAsync GETs the
 * list, CreateIndexAsync POSTs a Show request to that same list route and returns a Show response,
 * and DeleteIndexAsync sends DELETE to the route for one id.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using App.Platform.Api;
using Brasalia.Core.Api;
using Brasalia.Core.Api.Models.Diaries;
using Index = Brasalia.Core.Api.Models.Diaries.Index;
using Show = Brasalia.Core.Api.Models.Diaries.Show;

namespace Member.Base.Api.Controllers.Media {
	public class DiariesController : Controller {

		public async Task<DataResponseModel<Index.Response>> IndexAsync(Index.Request request) {
			if (request == null) {
				request = new Index.Request();
			}

			var route = "/api/unified/media/diaries.json";
			return await SendAsync<Index.Request, Index.Response>(route, HttpMethod.Get, request);
		}

		public async Task<DataResponseModel<Show.Response>> CreateIndexAsync(Show.Request request) {
			if (request == null) {
				request = new Show.Request();
			}

			var route = "/api/unified/media/diaries.json";
			return await SendAsync<Show.Request, Show.Response>(route, HttpMethod.Post, request);
		}

		public async Task<DataResponseModel<ResponseMessage>> DeleteIndexAsync(long id) {
			var route = $"/api/unified/media/diaries/{id}.json";
			// No request object is given; only the response type is supplied to SendAsync.
			return await SendAsync<ResponseMessage>(route, HttpMethod.Delete);
		}

	}
}
