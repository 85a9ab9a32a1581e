/*
 * Fetches club settings with a GET to the unified clubs settings endpoint, sending an empty
 * RequestMessage because the call takes no parameters.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Brasalia.Core.Api;

namespace App.Platform.Api.Controllers.Clubs
{
	public class ClubsController : Controller
	{
		public async Task<DataResponseModel<Brasalia.Core.Api.Models.Clubs.Settings.Response>> SettingsAsync()
		{
			var path = "/api/unified/clubs/settings.json";

			return await SendAsync<RequestMessage, Brasalia.Core.Api.Models.Clubs.Settings.Response>(path, HttpMethod.Get, new RequestMessage());
		}
	}
}
