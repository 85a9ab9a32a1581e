/*
 * Lists the user's wallets with a GET. The method takes no arguments and always sends a fresh,
 * empty RequestMessage.
 */
using Brasalia.Core.Api;
using Member.Base.Api.Models.Serialize.User.Wallets;
using System.Net.Http;
using System.Threading.Tasks;

namespace Member.Base.Api.Controllers.Users
{
    public class WalletsController : App.Platform.Api.Controller
    {
        public async Task<DataResponseModel<Response>> IndexAsync()
        {
            var endpoint = $"/api/unified/users/wallets.json";

            return await SendAsync<RequestMessage, Response>(endpoint, HttpMethod.Get, new RequestMessage());
        }
    }
}
