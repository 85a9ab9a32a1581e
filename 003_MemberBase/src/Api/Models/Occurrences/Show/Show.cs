/*
 * Request and response for showing one occurrence. An optional client id goes in, and the
 * occurrence's Form shape comes out.
 */
using Member.Base.Api.Models.Serialize.Occurrence;
using Brasalia.Core.Api;
using Newtonsoft.Json;

namespace Member.Base.Api.Models.Occurrences.Show
{
    public class Request : RequestMessage
    {
        [JsonProperty("client_id")]
        public long? ClientId { get; set; }
    }

    public class Response : ResponseMessage
    {
        [JsonProperty("occurrence")]
        public Form Occurrence { get; set; }
    }
}
