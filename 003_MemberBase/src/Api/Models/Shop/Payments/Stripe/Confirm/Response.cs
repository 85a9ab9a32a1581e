/*
 * Returns the purchased order after a Stripe confirmation, read from the order key.
 */
using Member.Base.Api.Models.Serialize.Order;
namespace Member.Base.Api.Models.Shop.Payments.Stripe.Confirm
{
    public class Response : Brasalia.Core.Api.ResponseMessage
    {
        [Newtonsoft.Json.JsonPropertyAttribute("order")]
        public Purchased Order { get; set; }
    }
}
