/*
 * Checks out items paid from the wallet by posting the given request to the unified wallet
 * checkout endpoint through the inherited SendAsync.
 */
using Brasalia.Core.Api;
using App.Platform.Api;
using Request = Member.Base.Api.Models.Shop.Payments.Wallet.Checkout.Request;
using Response = Member.Base.Api.Models.Shop.Payments.Wallet.Checkout.Response;
using System.Threading.Tasks;
using System.Net.Http;

namespace Member.Base.Api.Controllers.Shop.Payments
{
	public class WalletController : Controller
	{
		/// <summary>
		/// Checkout items from the wallet.
		/// </summary>
		public async Task<DataResponseModel<Response>> CheckoutAsync(Request request)
		{
			string url = "/api/unified/shop/payments/wallet/checkout.json";
			// Unlike the other payment calls, this one has no null default, and the request is
			// sent exactly as received.
			return await SendAsync<Request, Response>(url, HttpMethod.Post, request);
		}
	}
}
