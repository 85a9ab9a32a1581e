/*
 * Query model for listing announcement categories. The JsonProperty attributes serialize it under
 * the unified_filters, unified_sorting and limit keys.
 */
using Brasalia.Core.Api;
using Newtonsoft.Json;

namespace Member.Base.Api.Models.AnnouncementCategories.Index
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

            [JsonProperty("disabled")]
            public bool? Disabled { get; set; }

            [JsonProperty("is_overall_category")]
            public bool? IsOverallCategory { get; set; }

            /// <summary>
            /// Unlike the nullable filters around it, this is a plain bool, so it always has a
            /// value and is false unless set.
            /// </summary>
            [JsonProperty("skip_announcement_categories_without_tags")]
            public bool SkipAnnouncementCategoriesWithoutTags { get; set; }

            [JsonProperty("starred")]
            public bool? Starred { get; set; }

            /// <summary>
            /// This filter is nullable like the others, so an unset club id holds null rather than
            /// 0.
            /// </summary>
            [JsonProperty("club_id")]
            public long? ClubId { get; set; }
        }

        public class UnifiedSortingHash
        {
            [JsonProperty("priority")]
            public bool? Priority { get; set; }
        }

        public class LimitHash
        {
            /// <summary>
            /// Start and Count are plain longs and default to 0 when a LimitHash is created without
            /// them.
            /// </summary>
            [JsonProperty("start")]
            public long Start { get; set; }

            [JsonProperty("count")]
            public long Count { get; set; }
        }
    }
}
