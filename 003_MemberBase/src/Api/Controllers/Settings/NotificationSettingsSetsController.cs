/*
 * Reads and updates the client's notification settings set. A GET to the personal endpoint returns
 * the current set, and a PUT to the set's id updates it. Null requests are replaced by new objects
 * before each call goes to the inherited SendAsync.
 */
using Brasalia.Core.Api;
using App.Platform.Api;
using Response = Member.Base.Api.Models.NotificationSettingsSet.Personal.Response;
using RequestUpdate = Member.Base.Api.Models.NotificationSettingsSet.Update.Request;
using ResponseUpdate = Member.Base.Api.Models.NotificationSettingsSet.Update.Response;
using System.Threading.Tasks;
using System.Net.Http;

namespace Member.Base.Api.Controllers.Settings
{
	public class NotificationSettingsSetsController : Controller
	{
		/// <summary>
		/// Get the client's notification settings set.
		/// </summary>
		public async Task<DataResponseModel<Response>> PersonalAsync(RequestMessage request = null)
		{
			if (request == null) { request = new RequestMessage(); }
			string url = "/api/unified/settings/notification_settings_sets/personal.json";
			return await SendAsync<RequestMessage, Response>(url, HttpMethod.Get, request);
		}

		/// <summary>
		/// Update the client's notification settings set.
		/// </summary>
		public async Task<DataResponseModel<ResponseUpdate>> UpdateAsync(long id, RequestUpdate request = null)
		{
			if (request == null) { request = new RequestUpdate(); }
			// The update addresses the set by its id in the path, so the id would normally come
			// from an earlier PersonalAsync result.
			string url = $"/api/unified/settings/notification_settings_sets/{id}.json";
			return await SendAsync<RequestUpdate, ResponseUpdate>(url, HttpMethod.Put, request);
		}
	}
}
