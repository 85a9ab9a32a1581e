/*
 * Wraps the account session endpoints of the unified API: signing in, changing or restoring a
 * password, switching account and signing out. Each method builds a fixed JSON path and hands the
 * request, the HTTP verb and the expected response type to the inherited SendAsync, then returns
 * its result unchanged. None of them keeps state between calls.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

using Brasalia.Core.Api;
using Brasalia.Core.Api.Models.Sessions.Auth;

namespace App.Platform.Api.Controllers
{
	public class SessionsController : Controller
	{
		public async Task<DataResponseModel<Response>> AuthAsync(Request request = null)
		{
			// A null request is replaced by an empty instance, so a request of default values is
			// still sent.
			if (request == null) request = new Request();

			var path = "/api/unified/sessions/auth.json";

			return await SendAsync<Request, Response>(path, HttpMethod.Post, request);
		}

		public async Task<DataResponseModel<Brasalia.Core.Api.Models.Sessions.ChangePassword.Response>> ChangePasswordAsync(Brasalia.Core.Api.Models.Sessions.ChangePassword.Request request = null)
		{
			if (request == null) request = new Brasalia.Core.Api.Models.Sessions.ChangePassword.Request();

			var path = "/api/unified/sessions/change_password.json";

			return await SendAsync<Brasalia.Core.Api.Models.Sessions.ChangePassword.Request, Brasalia.Core.Api.Models.Sessions.ChangePassword.Response>(path, HttpMethod.Put, request);
		}

		public async Task<DataResponseModel<Response>> SwitchAccountAsync(Brasalia.Core.Api.Models.Sessions.SwitchAccount.Request request = null)
		{
			if (request == null) request = new Brasalia.Core.Api.Models.Sessions.SwitchAccount.Request();

			var path = "/api/unified/sessions/switch_account.json";

			// Switching account answers with the same response type as signing in.
			return await SendAsync<Brasalia.Core.Api.Models.Sessions.SwitchAccount.Request, Brasalia.Core.Api.Models.Sessions.Auth.Response>(path, HttpMethod.Put, request);
		}

		public async Task DestroyAsync()
		{
			var path = "/api/unified/sessions.json";

			// Signing out sends no request model and returns nothing to the caller.
			await SendAsync(path, HttpMethod.Delete);
		}

        public async Task<DataResponseModel<ResponseMessage>> ForgotPasswordAsync(Brasalia.Core.Api.Models.Sessions.ForgotPassword.Request request = null)
        {
            if (request == null) request = new Brasalia.Core.Api.Models.Sessions.ForgotPassword.Request();

            var path = "/api/unified/sessions/restore_password.json";
			return await SendAsync<Brasalia.Core.Api.Models.Sessions.ForgotPassword.Request, ResponseMessage>(path, HttpMethod.Put, request);
        }
	}
}
