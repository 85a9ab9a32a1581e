/*
 * Request and response for a credit card call that sends a user id, a token and a payment
 * provider, and returns the card as a core index entry.
 */
using Brasalia.Core.Api.Models.Serialize;
using Newtonsoft.Json;
using CreditCard = Brasalia.Core.Api.Models.Serialize.CreditCard;

namespace Member.Base.Api.Models.CreditCards.Index
{
    public class Request : Brasalia.Core.Api.RequestMessage
    {
        [JsonProperty("user_id")]
        public long UserId { get; set; }
        [JsonProperty("token")]
        public string Token { get; set; }
        /// <summary>
        /// Provider uses the PaymentProvider type imported from the core Serialize namespace.
        /// </summary>
        [JsonProperty("provider")]
        public PaymentProvider Provider { get; set; }
    }
    
    public class Response : Brasalia.Core.Api.ResponseMessage
    {
        [JsonProperty("credit_card")]
        public CreditCard.Index CreditCard { get; set; }
    }
}
