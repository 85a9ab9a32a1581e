/*
 * Shared request for occurrence actions, carrying only an optional client id.
 */
using Brasalia.Core.Api;
using Newtonsoft.Json;

namespace Member.Base.Api.Models.Occurrences
{
    public class ActionRequest : RequestMessage
    {
        [JsonProperty("client_id")]
        public long? ClientId { get; set; }
    }
}
