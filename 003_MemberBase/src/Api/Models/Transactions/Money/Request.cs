/*
 * Builds the query for listing money transactions. It sends a time range and an income flag as
 * filters, a created_at sort flag and paging, each under its own nested JSON object.
 */
using System;
namespace Member.Base.Api.Models.Transactions.Money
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
        /// Since and Till are nullable DateTimes, so a range can set one bound, both or neither;
        /// Income is a nullable bool that can also stay unset.
        /// </summary>
        public class UnifiedFiltersHash
        {
            [Newtonsoft.Json.JsonPropertyAttribute("till")]
            public DateTime? Till { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("since")]
            public DateTime? Since { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("income")]
            public bool? Income { get; set; }
        }

        /// <summary>
        /// Sorting has one key, a nullable created_at flag.
        /// </summary>
        public class UnifiedSortingHash
        {
            [Newtonsoft.Json.JsonPropertyAttribute("created_at")]
            public bool? CreatedAt { get; set; }
        }

        /// <summary>
        /// Start and Count are plain longs, so a limit without a key deserializes it as 0.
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
