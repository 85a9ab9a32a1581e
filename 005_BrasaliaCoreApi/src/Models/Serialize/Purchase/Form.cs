/*
 * Shapes the body of a purchase request: quantity, product type and id, and discounts. Each
 * discount is sent as an object holding only its discount_id, in a list under
 * discount_internal_payments_attributes.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Brasalia.Core.Api.Models.Serialize.Purchase
{
    public class Discounts
    {
        [JsonProperty("discount_id")]
        public long DiscountId { get; set; }
    }

    public class Form
    {
        [JsonProperty("quantity")]
        public long Quantity { get; set; }

        [JsonProperty("product_type")]
        public ProductTypeEnum ProductType { get; set; }

        [JsonProperty("product_id")]
        public long ProductId { get; set; }

        [JsonProperty("discount_internal_payments_attributes")]
        public List<Discounts> DiscountInternalPaymentsAttributes { get; set; }
    }
}
