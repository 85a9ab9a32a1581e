/*
 * Request and response for listing bundles, with optional filters and a start/count window,
 * returning bundle index entries plus a count read from its own key.
 */
using System.Collections.Generic;
using Member.Base.Api.Models.Serialize.Bundle;
using Newtonsoft.Json;

namespace Member.Base.Api.Models.Bundles.Index
{
    public class Request : Brasalia.Core.Api.RequestMessage
    {
        [JsonProperty("unified_filters")]
        public UnifiedFiltersHash UnifiedFilters { get; set; }
        [JsonProperty("limit")]
        public LimitHash Limit { get; set; }
        
        public class UnifiedFiltersHash
        {
            [JsonProperty("fulltext")]
            public string Fulltext { get; set; }
            /// <summary>
            /// The JSON key is the singular "id" yet holds an array of ids.
            /// </summary>
            [JsonProperty("id")]
            public long[] Id { get; set; }
            [JsonProperty("tag_ids")]
            public long[] TagIds { get; set; }
            /// <summary>
            /// A single nullable trainer id; null leaves the trainer filter without a value.
            /// </summary>
            [JsonProperty("trainer_id")]
            public long? TrainerId { get; set; }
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
        /// <summary>
        /// Serialize.Bundle.Index resolves through the enclosing Member.Base.Api.Models namespace,
        /// the same namespace the using directive above imports.
        /// </summary>
        [JsonProperty("bundles")]
        public List<Serialize.Bundle.Index> Bundles { get; set; }
        
        [JsonProperty("count")]
        public long Count { get; set; }
    }
}
