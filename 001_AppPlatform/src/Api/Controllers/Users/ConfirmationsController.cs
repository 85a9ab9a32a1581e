/*
 * Lists and confirms the current user's confirmations through the unified API, passing fixed paths
 * and GET to the inherited SendAsync.
 */
using System.Net.Http;
using System.Threading.Tasks;

using Brasalia.Core.Api;

namespace App.Platform.Api.Controllers.Users
{
	public class ConfirmationsController : Controller
	{
		public async Task<DataResponseModel<ResponseMessage>> ConfirmAsync(Brasalia.Core.Api.Models.Confirmations.Confirm.Request request = null)
		{
			if (request == null) request = new Brasalia.Core.Api.Models.Confirmations.Confirm.Request();

			var path = "/api/unified/users/confirmations/confirm.json";

			// Sent with GET, like the listing; a null request is first replaced by an empty one.
			return await SendAsync<Brasalia.Core.Api.Models.Confirmations.Confirm.Request, ResponseMessage>(path, HttpMethod.Get, request);
		}

		public async Task<DataResponseModel<Brasalia.Core.Api.Models.Confirmations.Index.Response>> IndexAsync()
		{
			var path = "/api/unified/users/confirmations.json";

			// The listing takes no parameters, so an empty RequestMessage is sent.
			return await SendAsync<RequestMessage, Brasalia.Core.Api.Models.Confirmations.Index.Response>(path, HttpMethod.Get, new RequestMessage());
		}
	}
}
