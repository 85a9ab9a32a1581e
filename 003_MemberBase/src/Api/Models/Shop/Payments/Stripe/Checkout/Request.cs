/*
 * Sends a Stripe checkout for one order under the stripe key, with an optional saved card id, a
 * payment method token and a return URL.
 */
namespace Member.Base.Api.Models.Shop.Payments.Stripe.Checkout
{
    public class Request : Brasalia.Core.Api.RequestMessage
    {
        [Newtonsoft.Json.JsonPropertyAttribute("stripe")]
        public StripeHash Stripe { get; set; }

        public class StripeHash
        {
            [Newtonsoft.Json.JsonPropertyAttribute("order_id")]
            public long OrderId { get; set; }

            /// <summary>
            /// CreditCardId is nullable while OrderId is not, so an unset order id is sent as 0 but
            /// an unset card id is sent as null.
            /// </summary>
            [Newtonsoft.Json.JsonPropertyAttribute("credit_card_id")]
            public long? CreditCardId { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("payment_method_token")]
            public string PaymentMethodToken { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("return_url")]
            public string ReturnUrl { get; set; }
        }
    }
}
