/*
 * Builds the query for listing services. It sends optional filters on ids, free text, a starred
 * flag and tag ids under unified_filters, a name sort flag under unified_sorting, and paging under
 * limit, and each is serialized under the key named in its attribute.
 */
using System;
namespace Member.Base.Api.Models.Services.Index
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
        /// The five id filters are single nullable longs, so each one can hold one id or null;
        /// TagIds is the only filter here that takes several ids at once.
        /// </summary>
        public class UnifiedFiltersHash
        {
            [Newtonsoft.Json.JsonPropertyAttribute("activity_category_id")]
            public long? ActivityCategoryId { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("trainer_id")]
            public long? TrainerId { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("location_id")]
            public long? LocationId { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("service_category_id")]
            public long? ServiceCategoryId { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("service_working_time_id")]
            public long? ServiceWorkingTimeId { get; set; }

            /// <summary>
            /// Fulltext is a plain string, so it can be null or empty, and those are distinct JSON
            /// values.
            /// </summary>
            [Newtonsoft.Json.JsonPropertyAttribute("fulltext")]
            public string Fulltext { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("starred")]
            public bool? Starred { get; set; }

            /// <summary>
            /// A null TagIds and an empty array serialize differently, as null and [].
            /// </summary>
            [Newtonsoft.Json.JsonPropertyAttribute("tag_ids")]
            public long[] TagIds { get; set; }
        }

        public class UnifiedSortingHash
        {
            [Newtonsoft.Json.JsonPropertyAttribute("name")]
            public bool? Name { get; set; }
        }

        /// <summary>
        /// Start and Count are non-nullable, so a limit object missing either key yields 0 for that
        /// field.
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
