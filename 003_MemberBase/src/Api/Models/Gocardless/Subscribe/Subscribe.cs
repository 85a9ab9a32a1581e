/*
 * Request that sends an order id and a mandate id under a "gocardless" key, answered by a response
 * holding the purchased order.
 */
using Brasalia.Core.Api;
using Member.Base.Api.Models.Serialize.Order;
using Newtonsoft.Json;

namespace Member.Base.Api.Models.Gocardless.Subscribe
{
    public class Request : RequestMessage
    {
        [JsonProperty("gocardless")]
        public GocardlessHash Gocardless { get; set; }

        public class GocardlessHash
        {
            [JsonProperty("order_id")]
            public long OrderId { get; set; }

            [JsonProperty("mandate_id")]
            public string MandateId { get; set; }
        }
    }

    public class Response : ResponseMessage
    {
        /// <summary>
        /// Typed as Purchased from the Serialize.Order namespace, where the request only sends a
        /// numeric order id.
        /// </summary>
        [JsonProperty("order")]
        public Purchased Order { get; set; }
    }
}
