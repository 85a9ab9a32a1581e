/*
 * Runs card purchases and card updates against the server's Stripe endpoints. PurchaseAsync and
 * UpdateCardAsync each store the caller's callback in one shared field and send a request that
 * carries a return URL. On success they invoke the callback at once. On a Stripe credentials error
 * that has a valid URL they open that URL in the browser and leave the callback waiting. HandleUrl
 * later receives the return URL, confirms with the server, then invokes and clears the callback.
 * Any other failure throws a PaymentException. Because there is one field, a new call replaces a
 * callback still waiting from an earlier one.
 */
using System;
using System.Linq;
using App.Platform.Ioc;
using App.Platform.Services.PreferenceService;
using System.Threading.Tasks;
using Brasalia.Core.Api;
using Member.Base.Api.Models.Shop.Payments.Stripe.Checkout;
using Member.Base.Api.Controllers.Shop.Payments;
using Member.Base.Api.Controllers.Users;
using Xamarin.Essentials;
using App.Platform.Exceptions;
using Brasalia.Core.Api.Models.Serialize.Error;
using Index = Brasalia.Core.Api.Models.Serialize.Error.Index;

namespace Member.Base.Services
{
    public class Stripe : App.Platform.Services.PaymentsService.Stripe
    {
        /// <summary>
        /// Shared by both entry points and HandleUrl. It is cleared only in HandleUrl, so it stays
        /// set after an immediate success or a thrown failure.
        /// </summary>
        private Action<object, Index[]> _callback;

        public Stripe(App.Platform.Services.IConfiguration configuration) : base(configuration)
        { }

        public override async Task PurchaseAsync(
            long orderId,
            App.Platform.Services.PaymentsService.CreditCardIntent card,
            Action<object, Index[]> callback
        )
        {
            _callback = callback;
            // A saved card, whose Id is set, sends its CreditCardId and a null token. A new card
            // is tokenized from its number, expiry and CVC and sends a null CreditCardId.
            var paymentMethodToken = card.Id is null
                ? await CreatePaymentMethodToken(card.CardNumber, card.ExpiresMonth, card.ExpiresYear, card.Cvc)
                : null;
            // Built from the configured URL scheme and the base URI's host. The order id in the
            // query is what HandleUrl later reads to choose the order confirmation path.
            var returnUrl = $"{Configuration.UrlScheme}://{Configuration.BaseUri.Host}/api/mobile/stripe/3d_secure/complete?order_id={orderId}";

            var controller = new StripeController();
            var response = await controller.CheckoutAsync(new Request
            {
                Stripe = new Request.StripeHash
                {
                    OrderId = orderId,
                    PaymentMethodToken = paymentMethodToken,
                    CreditCardId = card.Id,
                    ReturnUrl = returnUrl
                }
            });

            if (response.IsSuccessStatusCode)
            {
                // The callback gets the order and null errors.
                _callback?.Invoke(response.Data.Order, null);
            }
            else
            {
                // Only the first credentials error is examined, and any other error types are
                // ignored here.
                var credentialsError = response.Errors
                    ?.FirstOrDefault(index => index.Type == Index.TypeEnum.StripeCredentialsError);
                var stripeUrl = credentialsError?.Options?.StripeUrl;
                // The URL must be non-empty and a well-formed absolute URI. Otherwise the failure
                // is thrown and the stored callback is left unused.
                if (!string.IsNullOrEmpty(stripeUrl) && Uri.IsWellFormedUriString(stripeUrl, UriKind.Absolute))
                {
                    // Returns without invoking the callback. The result arrives later through
                    // HandleUrl.
                    await Browser.OpenAsync(stripeUrl);
                }
                else
                {
                    throw new PaymentException("Stripe checkout failed.", $"OrderId: {orderId}.", response);
                }
            }
        }

        public override async Task UpdateCardAsync(App.Platform.Services.PaymentsService.CreditCardIntent card, Action<object, Index[]> callback)
        {
            _callback = callback;
            // Card updates always tokenize the entered card details and have no saved-card path.
            var paymentMethodToken = await CreatePaymentMethodToken(card.CardNumber, card.ExpiresMonth, card.ExpiresYear, card.Cvc);
            // This URL carries no order_id, which sends HandleUrl down the card confirmation path.
            var returnUrl = $"{Configuration.UrlScheme}://{Configuration.BaseUri.Host}/api/mobile/stripe/3d_secure/complete";

            var controller = new CreditCardsController();
            var response = await controller.UpdateAsync(new Api.Models.CreditCards.Update.Request
            {
                Stripe = new Api.Models.CreditCards.Update.Request.StripeHash
                {
                    UserId = Resolver.Resolve<IBasePreferences>().CurrentUser.Id,
                    Token = paymentMethodToken,
                    ReturnUrl = returnUrl
                }
            });

            if (response.IsSuccessStatusCode)
            {
                // Unlike a purchase, the callback receives the whole response data rather than an
                // order.
                _callback?.Invoke(response.Data, null);
            }
            else
            {
                var credentialsError = response.Errors
                    ?.FirstOrDefault(index => index.Type == Index.TypeEnum.StripeCredentialsError);
                var stripeUrl = credentialsError?.Options?.StripeUrl;
                if (!string.IsNullOrEmpty(stripeUrl) && Uri.IsWellFormedUriString(stripeUrl, UriKind.Absolute))
                {
                    await Browser.OpenAsync(stripeUrl);
                }
                else
                {
                    throw new PaymentException("Stripe update card failed.", response);
                }
            }
        }

        public override async Task HandleUrl(Uri url)
        {
            // This variable holds the order_id value. A missing or empty value means the return
            // came from a card update.
            var success = System.Web.HttpUtility.ParseQueryString(url.Query).Get("order_id");
            var paymentIntentToken = System.Web.HttpUtility.ParseQueryString(url.Query).Get("payment_intent");

            Index[] errors;
            object result;
            if (string.IsNullOrEmpty(success))
            {
                // Card confirmation sends no parameters from the URL, so any payment_intent value
                // read above goes unused on this path.
                var confirmationResponse = await new CreditCardsController().ConfirmAsync();
                result = confirmationResponse.Data;
                errors = confirmationResponse.Errors;
            }
            else
            {
                var confirmationResponse = await new StripeController().ConfirmAsync(new Api.Models.Shop.Payments.Stripe.Confirm.Request
                {
                    Stripe = new Api.Models.Shop.Payments.Stripe.Confirm.Request.StripeHash
                    {
                        OrderId = success,
                        PaymentIntentToken = paymentIntentToken
                    }
                });
                // A response without data yields a null result, and its errors are still
                // forwarded.
                result = confirmationResponse.Data?.Order;
                errors = confirmationResponse.Errors;
            }

            // Clearing the field after the call means a repeated return URL still confirms with
            // the server but notifies nobody.
            _callback?.Invoke(result, errors);
            _callback = null;
        }
    }
}
