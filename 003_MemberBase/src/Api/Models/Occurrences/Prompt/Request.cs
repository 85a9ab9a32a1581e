/*
 * Request naming an occurrence by id, with an optional client id.
 */
using Brasalia.Core.Api;
using Newtonsoft.Json;

namespace Member.Base.Api.Models.Occurrences.Prompt
{
    public class Request : RequestMessage
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("client_id")]
        public long? ClientId { get; set; }
    }
}
