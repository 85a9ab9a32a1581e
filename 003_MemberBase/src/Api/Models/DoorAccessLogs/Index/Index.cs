/*
 * Request and response for listing door access logs, filtered by an optional id and a start time
 * and limited by a start/count window. The response list sits under "data" with a count.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Member.Base.Api.Models.DoorAccessLogs.Index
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
            [JsonProperty("id")]
            public long? Id { get; set; }
            
            /// <summary>
            /// Since is not nullable: if UnifiedFilters is set without it, DateTime.MinValue is
            /// sent.
            /// </summary>
            [JsonProperty("since")]
            public DateTime Since { get; set; }
        }
        /// <summary>
        /// Has no members, so when set it serializes as an empty object {}.
        /// </summary>
        public class UnifiedSortingHash
        {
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
        [JsonProperty("data")]
        public List<Serialize.DoorAccessLog.Index> Data { get; set; }
        
        [JsonProperty("count")]
        public long Count { get; set; }
    }
}
