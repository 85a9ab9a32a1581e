using Brasalia.Core.Api;
using App.Platform.Api;
using Request = Member.Base.Api.Models.Shop.Payments.Stripe.Checkout.Request;
using RequestStripeConfirm = Member.Base.Api.Models.Shop.Payments.Stripe.Confirm.Request;
using Response = Member.Base.Api.Models.Shop.Payments.Stripe.Checkout.Response;
using ResponseStripeConfirm = Member.Base.Api.Models.Shop.Payments.Stripe.Confirm.Response;
using System.Threading.Tasks;
using System.Net.Http;

namespace Member.Base.Api.Controllers.Shop.Payments
{
	/// <summary>
	/// Two-step card flow: CheckoutAsync creates the payment intent, then ConfirmAsync is called
	/// only after the mobile client has finished its own processing.
	/// </summary>
	public class StripeController : Controller
	{
		/// <summary>
		/// Create a stripe payment intent to pass back to the mobile client to make the payment.
		/// </summary>
		public async Task<DataResponseModel<Response>> CheckoutAsync(Request request = null)
		{
			// Defaults to an empty request so a caller can start checkout without setting any
			// fields.
			if (request == null) { request = new Request(); }
			string url = "/api/unified/shop/payments/stripe/checkout.json";
			return await SendAsync<Request, Response>(url, HttpMethod.Post, request);
		}

		/// <summary>
		/// Confirm the stripe payment after the mobile client has completed its processing.
		/// </summary>
		public async Task<DataResponseModel<ResponseStripeConfirm>> ConfirmAsync(RequestStripeConfirm request = null)
		{
			// An empty confirm request is still posted when none is given; the server decides
			// whether it is acceptable.
			if (request == null) { request = new RequestStripeConfirm(); }
			string url = "/api/unified/shop/payments/stripe/confirm.json";
			return await SendAsync<RequestStripeConfirm, ResponseStripeConfirm>(url, HttpMethod.Post, request);
		}
	}
}
