/*
 * Request and response for listing linked clients. IncludeSelf is a plain bool, so it is always
 * sent and is false unless set. The response reuses the core client index entry and a count.
 */
using System;
using System.Collections.Generic;
using Brasalia.Core.Api.Models.Serialize;
using Newtonsoft.Json;

namespace Member.Base.Api.Models.Clients.Linked
{
    public class Request : Brasalia.Core.Api.RequestMessage
    {
        [JsonProperty("include_self")]
        public bool IncludeSelf { get; set; }
        [JsonProperty("limit")]
        public LimitHash Limit { get; set; }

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
