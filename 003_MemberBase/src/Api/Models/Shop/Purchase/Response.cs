/*
 * Returns the payment intent created for the purchase, read from payment_intent.
 */
namespace Member.Base.Api.Models.Shop.Purchase
{
    public class Response : Brasalia.Core.Api.ResponseMessage
    {
        [Newtonsoft.Json.JsonPropertyAttribute("payment_intent")]
        public PaymentIntent PaymentIntent { get; set; }
    }
}
