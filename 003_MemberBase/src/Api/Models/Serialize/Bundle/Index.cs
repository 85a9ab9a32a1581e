/*
 * Serialized bundle with id, name, description, a Money cost and a list of BundleItem Index
 * entries. Each entry has its own cost and bundle cost.
 */
using Brasalia.Core.Api.Fields;
using Member.Base.Api.Models.Serialize.BundleItem;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Member.Base.Api.Models.Serialize.Bundle
{
    public class Index
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("cost")]
        public Money Cost { get; set; }

        [JsonProperty("items")]
        public List<BundleItem.Index> Items { get; set; }
    }
}
