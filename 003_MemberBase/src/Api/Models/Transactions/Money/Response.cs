/*
 * Holds the reply to the money transaction listing: the PaymentTransaction Money items under data,
 * with a count read from the count key.
 */
using System.Collections.Generic;
using Member.Base.Api.Models.Serialize.PaymentTransaction;
namespace Member.Base.Api.Models.Transactions.Money
{
    public class Response : Brasalia.Core.Api.ResponseMessage
    {
        [Newtonsoft.Json.JsonPropertyAttribute("data")]
        public List<Member.Base.Api.Models.Serialize.PaymentTransaction.Money> Data { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("count")]
        public long Count { get; set; }
    }
}
