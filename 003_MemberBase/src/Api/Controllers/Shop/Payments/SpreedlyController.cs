using Brasalia.Core.Api;
using App.Platform.Api;
using Request = Member.Base.Api.Models.Shop.Payments.Spreedly.Checkout.Request;
using Response = Member.Base.Api.Models.Shop.Payments.Spreedly.Checkout.Response;
using System.Threading.Tasks;
using System.Net.Http;

namespace Member.Base.Api.Controllers.Shop.Payments
{
	/// <summary>
	/// Thin wrapper over the base controller's SendAsync for the Spreedly checkout endpoint.
	/// </summary>
	public class SpreedlyController : Controller
	{
		/// <summary>
		/// Get a spreedly token which is passed to the mobile client to use in the payment form.
		/// </summary>
		public async Task<DataResponseModel<Response>> CheckoutAsync(Request request = null)
		{
			// A null request is replaced with an empty one so the POST still sends a body and the
			// call never fails on a missing argument.
			if (request == null) { request = new Request(); }
			string url = "/api/unified/shop/payments/spreedly/checkout.json";
			return await SendAsync<Request, Response>(url, HttpMethod.Post, request);
		}
	}
}
