/*
 * Request and response for listing clients. The request combines a wide set of optional filters,
 * sorting flags and a start/count window. The response returns core client index entries with a
 * count read from its own key. Several id lists are typed as strings rather than arrays, so the
 * caller builds their text.
 */
using System;
using System.Collections.Generic;
using Brasalia.Core.Api.Models.Serialize;
using Newtonsoft.Json;

namespace Member.Base.Api.Models.Clients.Index
{
    public class Request : Brasalia.Core.Api.RequestMessage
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
            [JsonProperty("alt_id")]
            public string AltId { get; set; }
            /// <summary>
            /// Exclude, group and location ids travel as single strings, unlike the long arrays in
            /// other list requests, so the caller decides how the ids are joined.
            /// </summary>
            [JsonProperty("exclude_ids")]
            public string ExcludeIds { get; set; }
            [JsonProperty("include")]
            public string Include { get; set; }
            [JsonProperty("active")]
            public bool? Active { get; set; }
            [JsonProperty("private")]
            public bool? Private { get; set; }
            [JsonProperty("group_ids")]
            public string GroupIds { get; set; }
            [JsonProperty("location_ids")]
            public string LocationIds { get; set; }
            [JsonProperty("status")]
            public string Status { get; set; }
            
            /// <summary>
            /// The only numeric filter here; a nullable long, so null means no guardian filter
            /// value.
            /// </summary>
            [JsonProperty("guardian_angel")]
            public long? GuardianAngel { get; set; }
            /// <summary>
            /// These three flags are nullable, so null is kept apart from an explicit false.
            /// </summary>
            [JsonProperty("with_alerts")]
            public bool? WithAlerts { get; set; }
            [JsonProperty("with_disabilities")]
            public bool? WithDisabilities { get; set; }
            [JsonProperty("with_sessions_owed")]
            public bool? WithSessionsOwed { get; set; }
        }
        
        /// <summary>
        /// Each sorting key is a nullable bool; null leaves that key without a value, while true or
        /// false is written as given.
        /// </summary>
        public class UnifiedSortingHash
        {
            [JsonProperty("id")]
            public bool? Id { get; set; }
            [JsonProperty("name")]
            public bool? Name { get; set; }
        }
        public class LimitHash
        {
            [JsonProperty("start")]
            public long Start { get; set; }
            [JsonProperty("count")]
            public long Count { get; set; }
        }
    }

    public class Response : Brasalia.Core.Api.ResponseMessage
    {
        [JsonProperty("clients")]
        public List<Brasalia.Core.Api.Models.Serialize.Client.Index> Clients { get; set; }
        
        [JsonProperty("count")]
        public long Count { get; set; }
    }
}
