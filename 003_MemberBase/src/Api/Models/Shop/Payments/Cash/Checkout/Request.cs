/*
 * Sends a cash checkout for an existing order, naming it by id under the cash key.
 */
namespace Member.Base.Api.Models.Shop.Payments.Cash.Checkout
{
    public class Request : Brasalia.Core.Api.RequestMessage
    {
        [Newtonsoft.Json.JsonPropertyAttribute("cash")]
        public СashHash Сash { get; set; }

        /// <summary>
        /// OrderId is a non-nullable long, so an unset value is sent as 0.
        /// </summary>
        public class СashHash
        {
            [Newtonsoft.Json.JsonPropertyAttribute("order_id")]
            public long OrderId { get; set; }
        }
    }
}
