/*
 * Builds the query for listing workout categories. It sends optional filters under
 * unified_filters, a priority sort flag under unified_sorting and paging under limit. The filters
 * cover an id string, free text, hidden and starred flags and a club id.
 */
using System;
namespace Member.Base.Api.Models.WorkoutCategories.Index
{
    public class Request : Brasalia.Core.Api.RequestMessage
    {
        [Newtonsoft.Json.JsonPropertyAttribute("unified_filters")]
        public UnifiedFiltersHash UnifiedFilters { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("unified_sorting")]
        public UnifiedSortingHash UnifiedSorting { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("limit")]
        public LimitHash Limit { get; set; }

        public class UnifiedFiltersHash
        {
            /// <summary>
            /// Id is a string while ClubId is a nullable long, so both can be null but they are
            /// sent as different JSON types.
            /// </summary>
            [Newtonsoft.Json.JsonPropertyAttribute("id")]
            public string Id { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("fulltext")]
            public string Fulltext { get; set; }

            /// <summary>
            /// Hidden and Starred are nullable bools, so each one can be true, false or null.
            /// </summary>
            [Newtonsoft.Json.JsonPropertyAttribute("hidden")]
            public bool? Hidden { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("starred")]
            public bool? Starred { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("club_id")]
            public long? ClubId { get; set; }
        }

        /// <summary>
        /// Sorting has one key, a nullable priority flag.
        /// </summary>
        public class UnifiedSortingHash
        {
            [Newtonsoft.Json.JsonPropertyAttribute("priority")]
            public bool? Priority { get; set; }
        }

        /// <summary>
        /// Start and Count cannot be null; if a key is missing, that field deserializes as 0.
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
