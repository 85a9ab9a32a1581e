/*
 * Requests a wallet checkout of one order. The Wallet class sits at namespace level rather than
 * nested, and it is serialized as the wallet object holding order_id.
 */
namespace Member.Base.Api.Models.Shop.Payments.Wallet.Checkout
{
    public class Wallet
    {
        [Newtonsoft.Json.JsonPropertyAttribute("order_id")]
        public long OrderId { get; set; }
    }

    public class Request : Brasalia.Core.Api.RequestMessage
    {
        [Newtonsoft.Json.JsonPropertyAttribute("wallet")]
        public Wallet Wallet { get; set; }
    }
}
