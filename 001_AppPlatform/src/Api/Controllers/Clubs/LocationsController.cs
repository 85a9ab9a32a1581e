/*
 * Lists club locations with a GET. A null or omitted request is replaced by an empty Request, so
 * the base SendAsync never receives null.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Brasalia.Core.Api;
using Brasalia.Core.Api.Models.Locations.Index;

namespace App.Platform.Api.Controllers.Clubs
{
	public class LocationsController : Controller
	{
		public async Task<DataResponseModel<Response>> IndexAsync(Request request = null)
		{
			var path = "/api/unified/clubs/locations.json";

			return await SendAsync<Request, Response>(path, HttpMethod.Get, request ?? new Request());
		}
	}
}
