/*
 * Returns the order in its purchased form after a cash checkout, read from the order key.
 */
using Member.Base.Api.Models.Serialize.Order;
namespace Member.Base.Api.Models.Shop.Payments.Cash.Checkout
{
    public class Response : Brasalia.Core.Api.ResponseMessage
    {
        [Newtonsoft.Json.JsonPropertyAttribute("order")]
        public Purchased Order { get; set; }
    }
}
