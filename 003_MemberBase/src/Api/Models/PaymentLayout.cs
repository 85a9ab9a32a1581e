/*
 * Describes one payment option inside a payment intent, mapped to JSON through the snake_case name
 * on each property.
 */
using Member.Base.Api.Models.Serialize;
using Newtonsoft.Json;

namespace Member.Base.Api.Models {
    public class PaymentLayout {
        [JsonProperty("redirect_url")]
        public string RedirectUrl { get; set; }
        [JsonProperty("flow")]
        public PaymentFlow Flow { get; set; }
        [JsonProperty("valid")]
        public bool Valid { get; set; }
        [JsonProperty("tos")]
        public string Tos { get; set; }
        [JsonProperty("payment_provider")]
        public PaymentProvider PaymentProvider {get; set; }
        /// <summary>
        /// Nullable, so the JSON may omit this id or send null.
        /// </summary>
        [JsonProperty("credit_card_id")]
        public long? CreditCardId { get; set; }
    }
}
