/*
 * Paged listing of identities. The request sends only a start/count window, and the response gives
 * an array of identity models plus a count.
 */
using Brasalia.Core;
using Brasalia.Core.Api;
using Brasalia.Core.Api.Models.Serialize.Identity;
using Member.Base.Api.Models.Serialize;
using Newtonsoft.Json;

namespace Member.Base.Api.Models.Identities
{
    public class Request : RequestMessage
    {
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

    public class Response : ResponseMessage
    {
        [JsonProperty("identities")]
        public Model[] Identities { get; set; }

        /// <summary>
        /// Declared as int, unlike the long used for the request window fields.
        /// </summary>
        [JsonProperty("count")]
        public int Count { get; set; }
    }
}
