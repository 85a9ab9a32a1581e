/*
 * Reply to applying a promocode: the discount it gives, and the ids it applies to as an int array
 * rather than the long ids used elsewhere.
 */
using Newtonsoft.Json;
using Discount = Member.Base.Api.Models.Serialize.Discount;

using Cell = Brasalia.Core.Api.Fields;

namespace Member.Base.Api.Models.Serialize.User.Promocodes.Apply
{
    public class Response : Brasalia.Core.Api.ResponseMessage
    {
        [JsonProperty("discount")]
        public Discount.Show Discount { get; set; }
        [JsonProperty("apply_to_ids")]
        public int[] ApplyToIds { get; set; }
    }
}
