/*
 * Request and response for updating a credit card, with the token, user id and return URL nested
 * under the "stripe" key. The response returns the card in the same index shape as the other card
 * call.
 */
using Brasalia.Core.Api.Models.Serialize;
using Newtonsoft.Json;
using CreditCard = Brasalia.Core.Api.Models.Serialize.CreditCard;

namespace Member.Base.Api.Models.CreditCards.Update
{
    public class Request : Brasalia.Core.Api.RequestMessage
    {
        [JsonProperty("stripe")]
        public StripeHash Stripe { get; set; }

        public class StripeHash
        {
            [JsonProperty("token")]
            public string Token { get; set; }
            
            /// <summary>
            /// UserId is a plain long, so 0 is sent when unset.
            /// </summary>
            [JsonProperty("user_id")]
            public long UserId { get; set; }
            
            [JsonProperty("return_url")]
            public string ReturnUrl { get; set; }
        }
    }

    public class Response : Brasalia.Core.Api.ResponseMessage
    {
        [JsonProperty("credit_card")]
        public CreditCard.Index CreditCard { get; set; }
    }
}
