/*
 * Queries the unified API's version check endpoint with GET, sending an empty request when none is
 * given.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

using Brasalia.Core.Api;
using Brasalia.Core.Api.Models.Versions.Check;

namespace App.Platform.Api.Controllers
{
	public class VersionsController : Controller
	{
		public async Task<DataResponseModel<Response>> CheckAsync(Request request = null)
		{
			if (request == null) request = new Request();

			var path = "/api/unified/versions/check.json";

			return await SendAsync<Request, Response>(path, HttpMethod.Get, request);
		}
	}
}
