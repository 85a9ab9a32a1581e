/*
 * Lists the activities for a trainer with a GET, optionally asking the server to include
 * activities that are not bookable.
 */
using Brasalia.Core.Api;
using App.Platform.Api;
using Request = Member.Base.Api.Models.TrainerActivities.Index.Request;
using Response = Member.Base.Api.Models.TrainerActivities.Index.Response;
using System.Threading.Tasks;
using System.Net.Http;

namespace Member.Base.Api.Controllers.Services
{
	public class TrainerActivitiesController : Controller
	{
		/// <summary>
		/// Get all available activities for a given trainer.
		/// </summary>
		public async Task<DataResponseModel<Response>> IndexAsync(Request request, bool includeNonBookable = true)
		{
			if (request == null) { request = new Request(); }
			// The flag becomes a query string on the path. With true the URL ends in
			// trainer_activities.json?include_non_bookable=true, and with false it is the bare
			// trainer_activities.json.
			string url = $"/api/unified/services/trainer_activities.json{(includeNonBookable ? "?include_non_bookable=true" : string.Empty)}";
			return await SendAsync<Request, Response>(url, HttpMethod.Get, request);
		}
	}
}
