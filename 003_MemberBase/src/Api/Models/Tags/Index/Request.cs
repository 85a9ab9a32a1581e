/*
 * Builds the query for listing tags. It sends optional filters under unified_filters, a name sort
 * flag under unified_sorting and paging under limit. The filters narrow the list by announcement
 * category, by entity type, which is a nullable enum from the core Tag model, and by an array of
 * tag category strings.
 */
using System;
using Brasalia.Core.Api.Models.Serialize.Tag;
namespace Member.Base.Api.Models.Tags.Index
{
    public class Request : Brasalia.Core.Api.RequestMessage
    {
        [Newtonsoft.Json.JsonPropertyAttribute("unified_filters")]
        public UnifiedFiltersHash UnifiedFilters { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("unified_sorting")]
        public UnifiedSortingHash UnifiedSorting { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("limit")]
        public LimitHash Limit { get; set; }

        /// <summary>
        /// Each filter can be null: the category id and entity type are nullable value types, and
        /// TagCategories is an array that can be null or empty, which serialize as null and [].
        /// </summary>
        public class UnifiedFiltersHash
        {
            [Newtonsoft.Json.JsonPropertyAttribute("announcement_category_id")]
            public long? AnnouncementCategoryId { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("entity_type")]
            public TagEntityType? EntityType { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("tag_categories")]
            public string[] TagCategories { get; set; }
        }

        public class UnifiedSortingHash
        {
            [Newtonsoft.Json.JsonPropertyAttribute("name")]
            public bool? Name { get; set; }
        }

        /// <summary>
        /// Start and Count are plain longs, so a limit missing a key yields 0 for it; {"start": 5}
        /// gives Count 0.
        /// </summary>
        public class LimitHash
        {
            [Newtonsoft.Json.JsonPropertyAttribute("start")]
            public long Start { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("count")]
            public long Count { get; set; }
        }
    }
}
