/*
 * Describes the query for listing service packages as a JSON body in three nested groups.
 * unified_filters narrows the set by text, by single ids, by payment provider and by id arrays.
 * unified_sorting picks the sort keys, and limit pages the result by start and count.
 */
using System;
namespace Member.Base.Api.Models.ServicePackages.Index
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
        /// Every filter here is nullable: the ids are long?, the provider is a nullable enum, and
        /// the text and arrays are reference types, so any of them can be null instead of holding a
        /// value.
        /// </summary>
        public class UnifiedFiltersHash
        {
            [Newtonsoft.Json.JsonPropertyAttribute("fulltext")]
            public string Fulltext { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("trainer_id")]
            public long? TrainerId { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("location_id")]
            public long? LocationId { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("trainer_as_payee_id")]
            public long? TrainerAsPayeeId { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("service_category_id")]
            public long? ServiceCategoryId { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("payment_provider")]
            public PaymentProvider? PaymentProvider { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("occurrence_id")]
            public long? OccurrenceId { get; set; }

            /// <summary>
            /// Both id arrays can be null or empty, and these are different JSON values: null
            /// serializes as null and an empty array as [].
            /// </summary>
            [Newtonsoft.Json.JsonPropertyAttribute("credit_service_ids")]
            public long[] CreditServiceIds { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("tag_ids")]
            public long[] TagIds { get; set; }
        }

        /// <summary>
        /// The two sort keys are separate nullable flags, so a request can set name, position, both
        /// or neither.
        /// </summary>
        public class UnifiedSortingHash
        {
            [Newtonsoft.Json.JsonPropertyAttribute("name")]
            public bool? Name { get; set; }

            [Newtonsoft.Json.JsonPropertyAttribute("position")]
            public bool? Position { get; set; }
        }

        /// <summary>
        /// Start and Count cannot be null; a missing key leaves the field at 0, so {"count": 10}
        /// deserializes with Start 0.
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
