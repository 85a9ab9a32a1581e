/*
 * Request and response for listing occurrences. The request combines a filter hash, a start/count
 * window and a top-level client id. The response returns an array of occurrence Index items with a
 * count. Filter fields are nullable or arrays, so each can be left out. The array-typed id fields
 * can carry several values per filter.
 */
using Brasalia.Core.Api;
using Member.Base.Api.Models.Serialize.Occurrence;
using Newtonsoft.Json;
namespace Member.Base.Api.Models.Occurrences.Index
{
    public class Request : RequestMessage
    {
        [JsonProperty("unified_filters")]
        public UnifiedFiltersHash UnifiedFilters { get; set; }

        public class UnifiedFiltersHash
        {
            /// <summary>
            /// Since and Till are both nullable, so either side of the time range can be left null.
            /// </summary>
            [JsonProperty("since")]
            public System.DateTime? Since { get; set; }

            [JsonProperty("till")]
            public System.DateTime? Till { get; set; }

            /// <summary>
            /// Separate from the top-level client_id on the request itself; the two are distinct
            /// JSON fields.
            /// </summary>
            [JsonProperty("client_id")]
            public long? ClientId { get; set; }

            [JsonProperty("location_id")]
            public long[] LocationId { get; set; }

            [JsonProperty("service_id")]
            public long[] ServiceId { get; set; }

            [JsonProperty("service_category_id")]
            public long[] ServiceCategoryId { get; set; }

            [JsonProperty("activity_category_id")]
            public long[] ActivityCategoryId { get; set; }

            /// <summary>
            /// Nullable booleans give three states: null for no value, true, or false.
            /// </summary>
            [JsonProperty("starred")]
            public bool? Starred { get; set; }

            [JsonProperty("visible_on_schedule")]
            public bool? VisibleOnSchedule { get; set; }

            [JsonProperty("individual")]
            public bool? Individual { get; set; }

            [JsonProperty("trainer_id")]
            public long[] TrainerId { get; set; }

            [JsonProperty("tag_ids")]
            public long[] TagIds { get; set; }

            [JsonProperty("service_tag_ids")]
            public long[] ServiceTagIds { get; set; }

            [JsonProperty("is_attended")]
            public bool? IsAttended { get; set; }

            [JsonProperty("can_be_rated")]
            public bool? CanBeRated { get; set; }

            [JsonProperty("can_be_prompted")]
            public bool? CanBePrompted { get; set; }
        }

        [JsonProperty("limit")]
        public LimitHash Limit { get; set; }

        public class LimitHash
        {
            [JsonProperty("start")]
            public long Start { get; set; }

            [JsonProperty("count")]
            public long Count { get; set; }
        }

        /// <summary>
        /// Top-level client id, sent alongside the filter hash's own client_id.
        /// </summary>
        [JsonProperty("client_id")]
        public long? ClientId { get; set; }
    }

    public class Response : ResponseMessage
    {
        /// <summary>
        /// Fully qualified because the enclosing namespace is named Index, so a bare Index would
        /// resolve to the namespace, not the serialized type.
        /// </summary>
        [JsonProperty("occurrences")]
        public Member.Base.Api.Models.Serialize.Occurrence.Index[] Occurrences { get; set; }

        [JsonProperty("count")]
        public long Count { get; set; }
    }
}
