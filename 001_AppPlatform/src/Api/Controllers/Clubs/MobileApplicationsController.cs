/*
 * Reads the mobile application settings with a GET to the unified endpoint, passing a new empty
 * RequestMessage. The Response type is fully qualified to select the MobileApplications settings
 * model.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Brasalia.Core.Api;

namespace App.Platform.Api.Controllers.Clubs
{
	public class MobileApplicationsController : Controller
	{
		public async Task<DataResponseModel<Brasalia.Core.Api.Models.MobileApplications.Settings.Response>> SettingsAsync()
		{
			var path = "/api/unified/mobile_applications/settings.json";

			return await SendAsync<RequestMessage, Brasalia.Core.Api.Models.MobileApplications.Settings.Response>(path, HttpMethod.Get, new RequestMessage());
		}
	}
}
