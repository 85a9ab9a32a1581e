/*
 * Minimal mandate entry with a nullable id and a title.
 */
using Newtonsoft.Json;

namespace Brasalia.Core.Api.Models.Serialize.Mandate
{
    public class Index
    {
        [JsonProperty("id")]
        public long? Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }
    }
}
