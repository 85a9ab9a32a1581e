/*
 * Request and response for listing content provider products, filtered by purchase state,
 * inactivity and category, sorted by name and limited by a start/count window. The response
 * returns product index entries with a count read from its own key.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Member.Base.Api.Models.ContentProviderProducts.Index
{   
    public class Request : Brasalia.Core.Api.RequestMessage
    {
        [JsonProperty("unified_filters")]
        public UnifiedFiltersHash UnifiedFilters { get; set; }
        [JsonProperty("unified_sorting")]
        public UnifiedSortingHash UnifiedSorting { get; set; }
        [JsonProperty("limit")]
        public LimitHash Limit { get; set; }
        
        public class UnifiedFiltersHash
        {
            [JsonProperty("purchased")]
            public bool? Purchased { get; set; }
            [JsonProperty("inactive")]
            public bool? Inactive { get; set; }
            /// <summary>
            /// Category ids here are strings, unlike the long arrays in the announcement filters,
            /// so they serialize as a JSON string array.
            /// </summary>
            [JsonProperty("category_ids")]
            public string[] CategoryIds { get; set; }
        }
        public class UnifiedSortingHash
        {
            [JsonProperty("name")]
            public bool? Name { get; set; }
        }
        public class LimitHash
        {
            [JsonProperty("start")]
            public long Start { get; set; }
            [JsonProperty("count")]
            public long Count { get; set; }
        }
    }

    public class Response : Brasalia.Core.Api.ResponseMessage
    {
        /// <summary>
        /// Serialize is resolved by searching outward from this namespace, as no using directive
        /// names it.
        /// </summary>
        [JsonProperty("content_provider_products")]
        public List<Serialize.ContentProviderProduct.Index> ContentProviderProducts { get; set; }
        
        [JsonProperty("count")]
        public long Count { get; set; }
    }
}
