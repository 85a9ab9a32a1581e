/*
 * Holds a payment intent as read from or written to JSON: the redirect target, the payment flow,
 * the order id and the list of offered payment layouts.
 */
using Member.Base.Api.Models.Serialize;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Member.Base.Api.Models {
    public class PaymentIntent {
        [JsonProperty("redirect_url")]
        public string RedirectUrl { get; set; }
        [JsonProperty("flow")]
        public PaymentFlow Flow { get; set; }
        [JsonProperty("order_id")]
        public long OrderId { get; set; }
        [JsonProperty("payment_layouts")]
        public List<PaymentLayout> PaymentLayouts { get; set; }
    }
}
