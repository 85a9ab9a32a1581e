/*
 * Request body for listing workouts, serialized with Newtonsoft.Json as three nested objects:
 * unified filters, a start/count window and sorting flags. Each nested class gives its JSON object
 * its own shape.
 */
using System;
using System.Collections.Generic;
using Member.Base.Api.Models.Serialize.WorkoutCategory;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Brasalia.Core.Api;
using Member.Base.Utils;

namespace Member.Base.Api.Models.Workouts.Index {
    public class Request : Brasalia.Core.Api.RequestMessage {
        [JsonProperty("unified_filters")]
        public UnifiedFiltersHash UnifiedFilters { get; set; }

        [JsonProperty("limit")]
        public LimitHash Limit { get; set; }

        [JsonProperty("unified_sorting")]
        public UnifiedSortingHash UnifiedSorting { get; set; }

        public class UnifiedFiltersHash {
            [JsonProperty("fulltext")]
            public string Fulltext { get; set; }

            [JsonProperty("category_ids")]
            public long[] CategoryIds { get; set; }

            /// <summary>
            /// Nullable flags let a filter stay unset (null) instead of forcing true or false.
            /// </summary>
            [JsonProperty("my")]
            public bool? My { get; set; }

            [JsonProperty("disabled")]
            public bool? Disabled { get; set; }

            [JsonProperty("starred")]
            public bool? Starred { get; set; }

            [JsonProperty("tag_ids")]
            public List<long> TagIds { get; set; }
        }

        public class LimitHash {
            /// <summary>
            /// Non-nullable, so start and count are always present, with 0 as the default.
            /// </summary>
            [JsonProperty("start")]
            public long Start { get; set; }

            [JsonProperty("count")]
            public long Count { get; set; }
        }

        public class UnifiedSortingHash {
            /// <summary>
            /// Each sorting key is a nullable bool, and null leaves that key unset.
            /// </summary>
            [JsonProperty("title")]
            public bool? Title { get; set; }

            [JsonProperty("created_at")]
            public bool? CreatedAt { get; set; }
        }
    }
}
