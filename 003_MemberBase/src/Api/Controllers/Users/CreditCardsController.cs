/*
 * Makes three calls on users/credit_cards. IndexAsync and UpdateAsync share the same path but use
 * POST and PUT respectively, and ConfirmAsync sends a PUT to the confirm path.
 */
using Member.Base.Api.Models.CreditCards.Index;
using Brasalia.Core.Api;
using System.Net.Http;
using System.Threading.Tasks;

namespace Member.Base.Api.Controllers.Users
{
    public class CreditCardsController : App.Platform.Api.Controller
    {
        /// <summary>
        /// The request is forwarded as given, with no empty default substituted.
        /// </summary>
        public async Task<DataResponseModel<Response>> IndexAsync(Request request)
        {
            var endpoint = $"/api/unified/users/credit_cards.json";

            return await SendAsync<Request, Response>(endpoint, HttpMethod.Post, request);
        }

        public async Task<DataResponseModel<Models.CreditCards.Update.Response>> UpdateAsync(Models.CreditCards.Update.Request request = null)
        {
            // A null request becomes an empty update model before the PUT.
            if (request is null) request = new Models.CreditCards.Update.Request();

            var endpoint = $"/api/unified/users/credit_cards.json";

            return await SendAsync<Models.CreditCards.Update.Request, Models.CreditCards.Update.Response>(endpoint, HttpMethod.Put, request);
        }

        public async Task<DataResponseModel<Models.CreditCards.Confirm.Response>> ConfirmAsync()
        {
            // Only the endpoint and verb are passed here, through the SendAsync overload that
            // takes the response type as its single type argument and no request.
            var endpoint = $"/api/unified/users/credit_cards/confirm.json";

            return await SendAsync<Models.CreditCards.Confirm.Response>(endpoint, HttpMethod.Put);
        }
    }
}
