/*
 * Fetches the club door access log list with a GET through the inherited SendAsync and returns the
 * typed index response.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using App.Platform.Api;
using Brasalia.Core.Api;
using MemberApi = Member.Base.Api.Models.DoorAccessLogs;

namespace Member.Base.Api.Controllers.Clubs {
	public class DoorAccessLogsController : Controller {

		public async Task<DataResponseModel<MemberApi.Index.Response>> IndexAsync(MemberApi.Index.Request request = null) {
			// A null argument becomes a default request, so callers may omit it.
			if (request == null) {
				request = new MemberApi.Index.Request();
			}

			var route = "/api/unified/clubs/door_access_logs.json";
			return await SendAsync<MemberApi.Index.Request, MemberApi.Index.Response>(route, HttpMethod.Get, request);
		}

	}
}
