/*
 * Request and response for listing a club's identity types by an active flag, full-text search and
 * a start/count window. The response is an array of core identity type models rather than a list.
 */
using Brasalia.Core.Api.Models.Serialize;
using Newtonsoft.Json;
using IdentitiesType = Brasalia.Core.Api.Models.Serialize.IdentitiesType;

namespace Member.Base.Api.Models.Clubs.IdentityTypes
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
            /// Unlike the nullable flags elsewhere, Active is a plain bool: whenever UnifiedFilters
            /// is set, "active" is sent and is false by default.
            /// </summary>
            [JsonProperty("active")]
            public bool Active { get; set; }
            
            [JsonProperty("fulltext")]
            public string Fulltext { get; set; }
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
        [JsonProperty("identity_types")]
        public IdentitiesType.Model[] IdentityTypes { get; set; }
        
        [JsonProperty("count")]
        public long Count { get; set; }
    }
}
