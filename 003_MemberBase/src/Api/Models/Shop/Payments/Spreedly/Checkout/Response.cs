/*
 * Returns the purchased order after a Spreedly checkout, together with a transaction token string,
 * both read from the response body.
 */
using Member.Base.Api.Models.Serialize.Order;
namespace Member.Base.Api.Models.Shop.Payments.Spreedly.Checkout
{
    public class Response : Brasalia.Core.Api.ResponseMessage
    {
        [Newtonsoft.Json.JsonPropertyAttribute("order")]
        public Purchased Order { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("transaction_token")]
        public string TransactionToken { get; set; }
    }
}
