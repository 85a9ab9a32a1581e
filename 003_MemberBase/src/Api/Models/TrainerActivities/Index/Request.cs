/*
 * Builds the query for listing trainer activities. A top-level client_id sits beside a filter
 * group and paging, and this request has no sorting group. The filters combine nullable ids with
 * two nullable flags.
 */
using System;
namespace Member.Base.Api.Models.TrainerActivities.Index
{
    public class Request : Brasalia.Core.Api.RequestMessage
    {
        /// <summary>
        /// ClientId is a top-level nullable long, outside unified_filters, so it serializes as its
        /// own client_id key.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("client_id")]
        public long? ClientId { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("unified_filters")]
        public UnifiedFiltersHash UnifiedFilters { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("limit")]
        public LimitHash Limit { get; set; }

        public class UnifiedFiltersHash
        {
            [Newtonsoft.Json.JsonPropertyAttribute("trainer_id")]
            public long? TrainerId { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("location_id")]
            public long? LocationId { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("service_id")]
            public long? ServiceId { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("service_category_id")]
            public long? ServiceCategoryId { get; set; }

            /// <summary>
            /// Single and Starred are nullable bools, so each filter can be true, false or null.
            /// </summary>
            [Newtonsoft.Json.JsonPropertyAttribute("single")]
            public bool? Single { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("starred")]
            public bool? Starred { get; set; }
        }

        /// <summary>
        /// Start and Count cannot be null; a body that leaves out a key deserializes it as 0.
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
