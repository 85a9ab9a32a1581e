/*
 * Query model for listing activity categories. The JsonProperty attributes map each property to a
 * snake_case key, grouped into filters, sorting and a limit window.
 */
using Brasalia.Core.Api;
using Newtonsoft.Json;

namespace Member.Base.Api.Models.ActivityCategories.Index
{
    public class Request : RequestMessage
    {
        [JsonProperty("unified_filters")]
        public UnifiedFiltersHash UnifiedFilters { get; set; }

        [JsonProperty("unified_sorting")]
        public UnifiedSortingHash UnifiedSorting { get; set; }

        [JsonProperty("limit")]
        public LimitHash Limit { get; set; }

        public class UnifiedFiltersHash
        {
            [JsonProperty("fulltext")]
            public string Fulltext { get; set; }

            /// <summary>
            /// Being nullable, Single stays null unless the caller sets it, unlike a plain bool,
            /// which always holds false or true.
            /// </summary>
            [JsonProperty("single")]
            public bool? Single { get; set; }

            [JsonProperty("service_category_id")]
            public long? ServiceCategoryId { get; set; }
        }

        public class UnifiedSortingHash
        {
            [JsonProperty("name")]
            public bool? Name { get; set; }
        }

        public class LimitHash
        {
            /// <summary>
            /// Start and Count are plain longs, so a LimitHash that is created but not filled
            /// carries 0 for both.
            /// </summary>
            [JsonProperty("start")]
            public long Start { get; set; }

            [JsonProperty("count")]
            public long Count { get; set; }
        }
    }
}
