/*
 * Fetches money transactions with a GET to the transactions endpoint and returns the typed reply.
 * An empty request is substituted when null is passed.
 */
using Member.Base.Api.Models.Transactions.Money;
using Brasalia.Core.Api;
using System.Net.Http;
using System.Threading.Tasks;

namespace Member.Base.Api.Controllers
{
    public class TransactionsController : App.Platform.Api.Controller
    {
        public async Task<DataResponseModel<Response>> MoneyAsync(Request request = null)
        {
            if (request is null) request = new Request();

            var endpoint = $"/api/unified/transactions/money.json";

            return await SendAsync<Request, Response>(endpoint, HttpMethod.Get, request);
        }
    }
}
