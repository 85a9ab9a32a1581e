/*
 * Request and response for listing content provider categories, filtered by category type and
 * disabled state, sorted by priority and limited by a start/count window. The response list sits
 * under the generic key "data" alongside a count.
 */
using System.Collections.Generic;
using Brasalia.Core.Api.Models.Serialize;
using Newtonsoft.Json;
using ContentProviderCategory = Brasalia.Core.Api.Models.Serialize.ContentProviderCategory;

namespace Member.Base.Api.Models.ContentProviderCategories.Index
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
            /// <summary>
            /// Type reuses the core enum, so any value it defines can be sent; null leaves the type
            /// filter without a value.
            /// </summary>
            [JsonProperty("type")]
            public ContentProviderCategory.TypeEnum? Type { get; set; }
            [JsonProperty("disabled")]
            public bool? Disabled { get; set; }
        }
        public class UnifiedSortingHash
        {
            /// <summary>
            /// A nullable bool sort flag; null leaves priority sorting unset.
            /// </summary>
            [JsonProperty("priority")]
            public bool? Priority { get; set; }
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
        [JsonProperty("data")]
        public List<ContentProviderCategory.Index> Data { get; set; }
        
        [JsonProperty("count")]
        public long Count { get; set; }
    }
}
