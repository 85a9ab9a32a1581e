/*
 * Wraps the schedule occurrence endpoints of the unified API and adds helpers that turn a chosen
 * Action into the matching call. Listing and single fetch use GET and accept an optional
 * CancellationTokenSource. Cancel, decline, late-cancel and leave use DELETE, join and wait use
 * PUT, and precheck, rate and prompt use POST. Most methods put a fresh request in place of a null
 * one before calling the inherited SendAsync. The PerformActionAsync overloads pass a view model's
 * data to the id-based overload, which dispatches on the action, then copy the returned occurrence
 * state back onto the model when the call succeeds.
 */
using Brasalia.Core.Api;
using App.Platform.Api;
using Member.Base.Api.Models.Occurrences;
using Response = Member.Base.Api.Models.Occurrences.Index.Response;
using ResponseAction = Member.Base.Api.Models.Occurrences.ActionResponse;
using ResponseShow = Member.Base.Api.Models.Occurrences.Show.Response;
using RequestIndex = Member.Base.Api.Models.Occurrences.Index.Request;
using RequestShow = Member.Base.Api.Models.Occurrences.Show.Request;
using RequestJoin = Member.Base.Api.Models.Occurrences.Join.Request;
using System.Threading;
using System.Threading.Tasks;
using System.Net.Http;

namespace Member.Base.Api.Controllers.Schedule
{
	public class OccurrencesController : Controller
	{
		/// <summary>
		/// Fetch occurrences.
		/// </summary>
		public async Task<DataResponseModel<Response>> IndexAsync(RequestIndex request = null, CancellationTokenSource cts = null)
		{
			if (request == null) { request = new RequestIndex(); }
			string url = "/api/unified/schedule/occurrences.json";
			// The token source is passed through to SendAsync only here and in ShowAsync; the
			// action methods take none.
			return await SendAsync<RequestIndex, Response>(url, HttpMethod.Get, request, cts);
		}

		/// <summary>
		/// Cancel occurrence.
		/// </summary>
		public async Task<DataResponseModel<ResponseAction>> CancelAsync(long id, ActionRequest request = null)
		{
			if (request == null) { request = new ActionRequest(); }
			string url = $"/api/unified/schedule/occurrences/{id}/cancel.json";
			// Cancel, decline, late-cancel and leave differ only in the path suffix, and all four
			// send an ActionRequest with DELETE.
			return await SendAsync<ActionRequest, ResponseAction>(url, HttpMethod.Delete, request);
		}

		/// <summary>
		/// Decline occurrence.
		/// </summary>
		public async Task<DataResponseModel<ResponseAction>> DeclineAsync(long id, ActionRequest request = null)
		{
			if (request == null) { request = new ActionRequest(); }
			string url = $"/api/unified/schedule/occurrences/{id}/decline.json";
			return await SendAsync<ActionRequest, ResponseAction>(url, HttpMethod.Delete, request);
		}

		/// <summary>
		/// Late-cancel occurrence.
		/// </summary>
		public async Task<DataResponseModel<ResponseAction>> LateCancelAsync(long id, ActionRequest request = null)
		{
			if (request == null) { request = new ActionRequest(); }
			string url = $"/api/unified/schedule/occurrences/{id}/late_cancel.json";
			return await SendAsync<ActionRequest, ResponseAction>(url, HttpMethod.Delete, request);
		}

		/// <summary>
		/// Leave occurrence.
		/// </summary>
		public async Task<DataResponseModel<ResponseAction>> LeaveAsync(long id, ActionRequest request = null)
		{
			if (request == null) { request = new ActionRequest(); }
			string url = $"/api/unified/schedule/occurrences/{id}/leave.json";
			return await SendAsync<ActionRequest, ResponseAction>(url, HttpMethod.Delete, request);
		}

		/// <summary>
		/// Get single occurrence.
		/// </summary>
		public async Task<DataResponseModel<ResponseShow>> ShowAsync(long id, RequestShow request = null, CancellationTokenSource cts = null)
		{
			if (request == null) { request = new RequestShow(); }
			string url = $"/api/unified/schedule/occurrences/{id}.json";
			return await SendAsync<RequestShow, ResponseShow>(url, HttpMethod.Get, request, cts);
		}

		/// <summary>
		/// Get room map for occurrence.
		/// </summary>
		public async Task<DataResponseModel<Models.Occurrences.RoomMap.Response>> RoomMapAsync(long id)
		{
			string url = $"/api/unified/schedule/occurrences/{id}/room_map.json";
			// Takes no request argument, so an empty RequestMessage goes along with the path that
			// carries the id.
			return await SendAsync<RequestMessage, Models.Occurrences.RoomMap.Response>(url, HttpMethod.Get, new RequestMessage());
		}

		/// <summary>
		/// Join occurrence.
		/// </summary>
		public async Task<DataResponseModel<ResponseAction>> JoinAsync(long id, RequestJoin request = null)
		{
			if (request == null) { request = new RequestJoin(); }
			string url = $"/api/unified/schedule/occurrences/{id}/join.json";
			// Join is sent with PUT, while the precheck for the same join uses POST to a different
			// suffix with the same RequestJoin type.
			return await SendAsync<RequestJoin, ResponseAction>(url, HttpMethod.Put, request);
		}

		/// <summary>
		/// Wait for occurrence.
		/// </summary>
		public async Task<DataResponseModel<ResponseAction>> WaitAsync(long id, ActionRequest request = null)
		{
			if (request == null) { request = new ActionRequest(); }
			string url = $"/api/unified/schedule/occurrences/{id}/wait.json";
			return await SendAsync<ActionRequest, ResponseAction>(url, HttpMethod.Put, request);
		}

		/// <summary>
		/// Precheck joining an occurrence.
		/// </summary>
		public async Task<DataResponseModel<ResponseAction>> PreCheckAsync(long id, RequestJoin request = null)
		{
			if (request == null) { request = new RequestJoin(); }
			string url = $"/api/unified/schedule/occurrences/{id}/precheck.json";
			return await SendAsync<RequestJoin, ResponseAction>(url, HttpMethod.Post, request);
		}

		/// <summary>
		/// Rate occurrence.
		/// </summary>
		public async Task<DataResponseModel<Brasalia.Core.Api.ResponseMessage>> RateAsync(Models.Occurrences.Rate.Request request)
		{
			if (request == null) { request = new Models.Occurrences.Rate.Request(); }
			// The occurrence id comes from the request itself rather than a parameter, so the
			// request must carry OccurrenceId before the call. A null request is replaced by a
			// fresh one, and that object's OccurrenceId is placed in the path as it stands.
			string url = $"/api/unified/schedule/occurrences/{request.OccurrenceId}/rate.json";
			return await SendAsync<Models.Occurrences.Rate.Request, Brasalia.Core.Api.ResponseMessage>(url, HttpMethod.Post, request);
		}

		/// <summary>
		/// Send a prompt for an occurrence.
		/// </summary>
		public async Task<DataResponseModel<Brasalia.Core.Api.ResponseMessage>> PromptAsync(Models.Occurrences.Prompt.Request request)
		{
			if (request == null) { request = new Models.Occurrences.Prompt.Request(); }
			// Same pattern as RateAsync, but the id in the path is read from the request's Id
			// property.
			string url = $"/api/unified/schedule/occurrences/{request.Id}/prompt.json";
			return await SendAsync<Models.Occurrences.Prompt.Request, Brasalia.Core.Api.ResponseMessage>(url, HttpMethod.Post, request);
		}

		#region Helpers

		/// <summary>
		/// Overload for list items: forwards the item's id and lock version with no spot. On
		/// success it refreshes the item's joined, requested and waiting flags, waiting-list
		/// position, attended count and available actions from the returned occurrence.
		/// </summary>
		public async Task<DataResponseModel<ResponseAction>> PerformActionAsync(Models.Serialize.Occurrence.Index occurrence, Models.Serialize.Occurrence.Action action, long? onBehalfOf)
		{
			DataResponseModel<ResponseAction> response = await PerformActionAsync(occurrence.Id, occurrence.LockVersion, action, onBehalfOf);

			// Fields are copied back only on a success status, so a failed call leaves the model
			// showing its previous state. Data is read only inside this branch.
			if (response.IsSuccessStatusCode)
			{
				occurrence.IsJoined = response.Data.Occurrence.IsJoined;
				occurrence.IsRequested = response.Data.Occurrence.IsRequested;
				occurrence.IsWaiting = response.Data.Occurrence.IsWaiting;
				occurrence.PositionOnWaitingList = response.Data.Occurrence.PositionOnWaitingList;
				occurrence.AttendedClientsCount = response.Data.Occurrence.AttendedClientsCount;
				occurrence.Actions = response.Data.Occurrence.Actions;
			}

			return response;
		}

		/// <summary>
		/// Overload for the detail form: it works like the list overload, except that the form's
		/// RoomMapSpotId is passed on, and that value reaches the server only for Join and
		/// Precheck.
		/// </summary>
		public async Task<DataResponseModel<ResponseAction>> PerformActionAsync(Models.Serialize.Occurrence.Form occurrence, Models.Serialize.Occurrence.Action action, long? onBehalfOf)
		{
			DataResponseModel<ResponseAction> response = await PerformActionAsync(occurrence.Id, occurrence.LockVersion, action, onBehalfOf, occurrence.RoomMapSpotId);

			if (response.IsSuccessStatusCode)
			{
				occurrence.IsJoined = response.Data.Occurrence.IsJoined;
				occurrence.IsRequested = response.Data.Occurrence.IsRequested;
				occurrence.IsWaiting = response.Data.Occurrence.IsWaiting;
				occurrence.PositionOnWaitingList = response.Data.Occurrence.PositionOnWaitingList;
				occurrence.AttendedClientsCount = response.Data.Occurrence.AttendedClientsCount;
				occurrence.Actions = response.Data.Occurrence.Actions;
			}

			return response;
		}

		/// <summary>
		/// Dispatches one Action to its endpoint, building the request from the arguments. Every
		/// action sends onBehalfOf as ClientId, and only Join and Precheck also send the lock
		/// version and spot id. For example, Action.Wait with id 42 goes to WaitAsync(42, ...),
		/// which sends a PUT to occurrences/42/wait.json.
		/// </summary>
		public async Task<DataResponseModel<ResponseAction>> PerformActionAsync(long occurrenceId, long? occurrenceLockVersion, Models.Serialize.Occurrence.Action action, long? onBehalfOf, long? spotId = null)
		{
			DataResponseModel<ResponseAction> response = null;

			switch (action)
			{
				case Models.Serialize.Occurrence.Action.Cancel:
					response = await CancelAsync(occurrenceId, new ActionRequest { ClientId = onBehalfOf });
					break;

				case Models.Serialize.Occurrence.Action.Decline:
					response = await DeclineAsync(occurrenceId, new ActionRequest { ClientId = onBehalfOf });
					break;

				case Models.Serialize.Occurrence.Action.Join:
					response = await JoinAsync(occurrenceId, new RequestJoin { ClientId = onBehalfOf, LockVersion = occurrenceLockVersion, RoomMapSpotId = spotId });
					break;

				case Models.Serialize.Occurrence.Action.Precheck:
					response = await PreCheckAsync(occurrenceId, new RequestJoin { ClientId = onBehalfOf, LockVersion = occurrenceLockVersion, RoomMapSpotId = spotId });
					break;

				case Models.Serialize.Occurrence.Action.LateCancel:
					response = await LateCancelAsync(occurrenceId, new ActionRequest { ClientId = onBehalfOf });
					break;

				case Models.Serialize.Occurrence.Action.Leave:
					response = await LeaveAsync(occurrenceId, new ActionRequest { ClientId = onBehalfOf });
					break;

				case Models.Serialize.Occurrence.Action.Wait:
					response = await WaitAsync(occurrenceId, new ActionRequest { ClientId = onBehalfOf });
					break;
			}

			// For an Action value the switch does not handle, no request is sent and null is
			// returned.
			return response;
		}

		#endregion
	}
}
