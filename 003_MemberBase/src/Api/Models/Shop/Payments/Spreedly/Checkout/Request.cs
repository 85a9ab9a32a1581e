/*
 * Sends a Spreedly checkout for one order under the spreedly key. The body names the payment
 * provider, the order id, an optional saved card id, a token string and a browser info string.
 */
namespace Member.Base.Api.Models.Shop.Payments.Spreedly.Checkout
{
    public class Request : Brasalia.Core.Api.RequestMessage
    {
        [Newtonsoft.Json.JsonPropertyAttribute("spreedly")]
        public SpreedlyHash Spreedly { get; set; }

        public class SpreedlyHash
        {
            /// <summary>
            /// PaymentProvider is non-nullable here, so it always carries a value; if unset, that
            /// value is the enum's default member.
            /// </summary>
            [Newtonsoft.Json.JsonPropertyAttribute("payment_provider")]
            public PaymentProvider PaymentProvider { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("order_id")]
            public long OrderId { get; set; }

            /// <summary>
            /// CreditCardId is nullable and Token is a string, so a request can carry a saved card,
            /// a token, both or neither; this model does not enforce a choice.
            /// </summary>
            [Newtonsoft.Json.JsonPropertyAttribute("credit_card_id")]
            public long? CreditCardId { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("token")]
            public string Token { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("browser_info")]
            public string BrowserInfo { get; set; }
        }
    }
}
