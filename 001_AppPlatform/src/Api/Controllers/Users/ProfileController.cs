/*
 * Reads, updates and deletes the signed-in user's profile through the unified API. Show and update
 * share one path and differ only by HTTP verb, and every call goes through the inherited
 * SendAsync.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

using Brasalia.Core.Api;
using Brasalia.Core.Api.Models.Profile.Show;
using Brasalia.Core.Api.Models.Profile.Update;
using Brasalia.Core.Api.Models.Profile.Delete;

namespace App.Platform.Api.Controllers.Users
{
	public class ProfileController : Controller
	{
		public async Task<DataResponseModel<Brasalia.Core.Api.Models.Profile.Show.Response>> ShowAsync()
		{
			var request = new RequestMessage();

			var path = "/api/unified/users/profile.json";

			return await SendAsync<RequestMessage, Brasalia.Core.Api.Models.Profile.Show.Response>(path, HttpMethod.Get, request);
		}

		public async Task<DataResponseModel<Brasalia.Core.Api.Models.Profile.Update.Response>> UpdateAsync(Brasalia.Core.Api.Models.Profile.Update.Request request, CancellationTokenSource cts = null)
		{
			if (request == null) request = new Brasalia.Core.Api.Models.Profile.Update.Request();

			var path = "/api/unified/users/profile.json";

			// Only this call forwards a cancellation source, letting the caller abandon a profile
			// update; a null request becomes an empty one.
			return await SendAsync<Brasalia.Core.Api.Models.Profile.Update.Request, Brasalia.Core.Api.Models.Profile.Update.Response>(path, HttpMethod.Put, request, cts);
		}

		public async Task<DataResponseModel<ResponseMessage>> DeleteAsync(string password)
		{
			// Deletion needs the password, wrapped in a request model that travels with the
			// DELETE.
			var request = new Brasalia.Core.Api.Models.Profile.Delete.Request { Password = password };

			var path = "/api/unified/users/profile/delete.json";

			return await SendAsync<Brasalia.Core.Api.Models.Profile.Delete.Request, ResponseMessage>(path, HttpMethod.Delete, request);
		}
	}
}
