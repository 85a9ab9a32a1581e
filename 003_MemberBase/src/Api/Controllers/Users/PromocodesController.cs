/*
 * Redeems or applies a promocode, each with a PUT to its own path under users/promocodes and with
 * its own request and response models from the Redeem and Apply namespaces.
 */
using Member.Base.Api.Models.Serialize.User.Promocodes.Redeem;
using Brasalia.Core.Api;
using System.Net.Http;
using System.Threading.Tasks;

namespace Member.Base.Api.Controllers.Users
{
    public class PromocodesController : App.Platform.Api.Controller
    {
        /// <summary>
        /// Redeem Promocode
        /// </summary>
        public async Task<DataResponseModel<Response>> RedeemAsync(Request request)
        {
            // Neither method substitutes a default, so the request argument is forwarded exactly
            // as the caller passes it.
            var endpoint = $"/api/unified/users/promocodes/redeem.json";

            return await SendAsync<Request, Response>(endpoint, HttpMethod.Put, request);
        }

        /// <summary>
        /// Apply Promocode
        /// </summary>
        public async Task<DataResponseModel<Models.Serialize.User.Promocodes.Apply.Response>> ApplyAsync(Models.Serialize.User.Promocodes.Apply.Request request)
        {
            var endpoint = $"/api/unified/users/promocodes/apply.json";

            return await SendAsync<Models.Serialize.User.Promocodes.Apply.Request, Models.Serialize.User.Promocodes.Apply.Response>(endpoint, HttpMethod.Put, request);
        }
    }
}
