/*
 * Fetches workout categories with a GET through the inherited SendAsync, forwarding an optional
 * CancellationTokenSource and always setting cached to true.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using App.Platform.Api;
using Brasalia.Core.Api;
using MemberApi = Member.Base.Api.Models.WorkoutCategories;

namespace Member.Base.Api.Controllers.Media {
	public class WorkoutCategoriesController : Controller {

		public async Task<DataResponseModel<MemberApi.Index.Response>> IndexAsync(MemberApi.Index.Request request = null, CancellationTokenSource cts = null) {
			// Both parameters are optional; a null request becomes an empty one.
			if (request == null) {
				request = new MemberApi.Index.Request();
			}

			var route = "/api/unified/media/workout_categories.json";
			return await SendAsync<MemberApi.Index.Request, MemberApi.Index.Response>(route, HttpMethod.Get, request, cts, cached: true);
		}

	}
}
