/*
 * A top-up product with its id and name, and both its price and its bonus amount as Money values.
 */
using Newtonsoft.Json;
using System;
using Brasalia.Core.Api.Fields;

using Cell = Brasalia.Core.Api.Fields;

namespace Member.Base.Api.Models.Serialize.TopupProduct
{
    public class Index
    {
        [JsonProperty("id")]
        public long Id { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("price")]
        public Money Price { get; set; }
        [JsonProperty("bonus_amount")]
        public Money BonusAmount { get; set; }
    }
}
