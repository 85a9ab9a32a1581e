/*
 * Posts one EvsaLio arrears action to the integrations endpoint and returns the typed reply
 * wrapped in DataResponseModel.
 */
using Member.Base.Api.Models.EvsaLioArrears;
using Brasalia.Core.Api;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Member.Base.Api.Controllers
{
    /// <summary>
    /// Sends an EvsaLio arrears action through the integrations endpoint.
    /// </summary>
    public class EvsaLioArrearsController : App.Platform.Api.Controller
    {
        public async Task<DataResponseModel<Response>> ArrearsAsync(Request request, CancellationTokenSource cts = null)
        {
            // A null request becomes an empty one, so SendAsync is never handed null, and the
            // optional cts is passed on unchanged.
            if (request is null) request = new Request();

            var endpoint = $"/api/unified/integrations/evsalio_action.json";

            return await SendAsync<Request, Response>(endpoint, HttpMethod.Post, request, cts);
        }
    }
}
