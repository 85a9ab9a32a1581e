/*
 * Fetches announcement categories with a GET through the inherited SendAsync and lets the caller
 * choose the cached flag.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using App.Platform.Api;
using Brasalia.Core.Api;
using MemberApi = Member.Base.Api.Models.AnnouncementCategories;

namespace Member.Base.Api.Controllers.Media {
	public class AnnouncementCategoriesController : Controller {

		/// <summary>
		/// request is required and not defaulted here, so a null is passed to SendAsync as is;
		/// cached defaults to false and is forwarded by name.
		/// </summary>
		public async Task<DataResponseModel<MemberApi.Index.Response>> IndexAsync(MemberApi.Index.Request request, bool cached = false) {
			var route = "/api/unified/media/announcement_categories.json";
			return await SendAsync<MemberApi.Index.Request, MemberApi.Index.Response>(route, HttpMethod.Get, request,
				cached: cached);
		}

	}
}
