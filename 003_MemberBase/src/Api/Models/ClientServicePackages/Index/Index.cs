/*
 * Request and response for listing client service packages, filtered by status and refunded state
 * and limited by a start/count window. The response pairs the list of package index entries with a
 * count read from its own key.
 */
using System;
using System.Collections.Generic;
using Member.Base.Api.Models.Serialize.ClientServicePackage;
using Newtonsoft.Json;

namespace Member.Base.Api.Models.ClientServicePackages.Index
{
    public class Request : Brasalia.Core.Api.RequestMessage
    {
        [JsonProperty("unified_filters")]
        public UnifiedFiltersHash UnifiedFilters { get; set; }
        [JsonProperty("limit")]
        public LimitHash Limit { get; set; }

        public class UnifiedFiltersHash
        {
            /// <summary>
            /// Nullable so the status filter can be left out; None is a real member with value 0
            /// and is distinct from null.
            /// </summary>
            [JsonProperty("status")]
            public StatusEnum? Status { get; set; }
            
            [JsonProperty("refunded")]
            public bool? Refunded { get; set; }

            /// <summary>
            /// Wire names come from EnumMember when a string enum converter is in use; otherwise
            /// Newtonsoft sends the numbers, e.g. Expired as 2.
            /// </summary>
            public enum StatusEnum
            {
                [System.Runtime.Serialization.EnumMember(Value = "none")] None = 0, 
                [System.Runtime.Serialization.EnumMember(Value = "active")] Active,
                [System.Runtime.Serialization.EnumMember(Value = "expired")] Expired,
                [System.Runtime.Serialization.EnumMember(Value = "archived")] Archived,
            };
        }
        /// <summary>
        /// Start and Count are plain longs, so a Limit object with neither set sends
        /// {"start":0,"count":0}.
        /// </summary>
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
        [JsonProperty("client_service_packages")]
        public List<Serialize.ClientServicePackage.Index> ClientServicePackages { get; set; }
        
        [JsonProperty("count")]
        public long Count { get; set; }
    }
}
