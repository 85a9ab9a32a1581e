/*
 * Serialized entry of a bundle. It points at another record by id and type string, and carries a
 * period, quantity, terms, two prices (Cost and BundleCost) and an optional discount.
 */
using Brasalia.Core.Api.Fields;
using Member.Base.Api.Models.Serialize.Discount;
using Member.Base.Api.Models.Serialize.ServicePackage;
using Newtonsoft.Json;

namespace Member.Base.Api.Models.Serialize.BundleItem
{
    public class Index
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        /// <summary>
        /// Read together with ItemType, since the id alone does not say which kind of record it
        /// names.
        /// </summary>
        [JsonProperty("item_id")]
        public long ItemId { get; set; }

        [JsonProperty("item_type")]
        public string ItemType { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>
        /// Nullable, so a missing or null period leaves it null instead of an enum default.
        /// </summary>
        [JsonProperty("freq")]
        public ExpiresPeriodTypeEnum? Freq { get; set; }
    
        [JsonProperty("endless")]
        public bool? Endless { get; set; }

        [JsonProperty("duration")]
        public string Duration { get; set; }

        [JsonProperty("quantity")]
        public int Quantity { get; set; }
        [JsonProperty("tos")]
        
        public string Tos { get; set; }
        [JsonProperty("custom_tos")]
        
        public bool? CustomTos { get; set; }
        
        [JsonProperty("cost")]
        public Money Cost { get; set; }

        /// <summary>
        /// Kept apart from Cost, so the item carries two Money values side by side.
        /// </summary>
        [JsonProperty("bundle_cost")]
        public Money BundleCost { get; set; }
        
        [JsonProperty("discount")]
        public Member.Base.Api.Models.Serialize.Discount.Show Discount { get; set; }
    }
}
