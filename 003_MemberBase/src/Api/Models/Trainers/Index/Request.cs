/*
 * Builds the query for listing trainers. A top-level client_id sits beside a broad filter group
 * and paging. The filters mix nullable ids, id arrays, flags, free text and a nested relationship
 * object, and the request has no sorting group.
 */
using System;
namespace Member.Base.Api.Models.Trainers.Index
{
    public class Request : Brasalia.Core.Api.RequestMessage
    {
        [Newtonsoft.Json.JsonPropertyAttribute("client_id")]
        public long? ClientId { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("unified_filters")]
        public UnifiedFiltersHash UnifiedFilters { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("limit")]
        public LimitHash Limit { get; set; }

        /// <summary>
        /// The filters use nullable values, strings and arrays, so each one can hold null instead
        /// of a value.
        /// </summary>
        public class UnifiedFiltersHash
        {
            [Newtonsoft.Json.JsonPropertyAttribute("location_ids")]
            public long? LocationIds { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("trainer_activity_location_ids")]
            public long? TrainerActivityLocationIds { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("service_category_id")]
            public long[] ServiceCategoryId { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("service_working_time_id")]
            public long? ServiceWorkingTimeId { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("service_id")]
            public long? ServiceId { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("disabled")]
            public bool? Disabled { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("fulltext")]
            public string Fulltext { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("individual_trainers")]
            public bool? IndividualTrainers { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("tag_ids")]
            public long[] TagIds { get; set; }

            /// <summary>
            /// Relationship nests a second object under unified_filters.relationship, and it can
            /// itself be null.
            /// </summary>
            [Newtonsoft.Json.JsonPropertyAttribute("relationship")]
            public RelationshipHash Relationship { get; set; }

            public class RelationshipHash
            {
                /// <summary>
                /// MinStrength is a nullable int, while the ids in this request are longs; Type is
                /// a nullable enum, so either field can stay unset.
                /// </summary>
                [Newtonsoft.Json.JsonPropertyAttribute("min_strength")]
                public int? MinStrength { get; set; }

                [Newtonsoft.Json.JsonPropertyAttribute("type")]
                public RelationshipTypeEnum? Type { get; set; }
            }
        }

        /// <summary>
        /// Start and Count are non-nullable, so a missing key gives 0; for example, {"count": 25}
        /// yields Start 0.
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
