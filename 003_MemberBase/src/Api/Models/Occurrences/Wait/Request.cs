/*
 * Request for the wait action on an occurrence, with an optional client id.
 */
using Brasalia.Core.Api;
using Newtonsoft.Json;

namespace Member.Base.Api.Models.Occurrences.Wait
{
    public class Request : RequestMessage
    {
        [JsonProperty("client_id")]
        public long? ClientId { get; set; }
    }
}
