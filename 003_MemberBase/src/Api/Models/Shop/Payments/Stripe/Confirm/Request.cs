/*
 * Sends a Stripe payment confirmation under the stripe key. It names the order, an optional saved
 * card and a payment intent token.
 */
namespace Member.Base.Api.Models.Shop.Payments.Stripe.Confirm
{
    public class Request : Brasalia.Core.Api.RequestMessage
    {
        [Newtonsoft.Json.JsonPropertyAttribute("stripe")]
        public StripeHash Stripe { get; set; }

        public class StripeHash
        {
            [Newtonsoft.Json.JsonPropertyAttribute("order_id")]
            public string OrderId { get; set; }

            /// <summary>
            /// CreditCardId is nullable, so a confirmation can leave out a saved card; the token is
            /// a string that can also be null.
            /// </summary>
            [Newtonsoft.Json.JsonPropertyAttribute("credit_card_id")]
            public long? CreditCardId { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("payment_intent_token")]
            public string PaymentIntentToken { get; set; }
        }
    }
}
