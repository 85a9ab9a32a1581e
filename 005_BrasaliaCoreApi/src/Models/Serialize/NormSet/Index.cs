/*
 * Summary form of a norm set: id, title, scoring type, and a nullable norm count and disabled
 * flag.
 */
using Newtonsoft.Json;

namespace Brasalia.Core.Api.Models.Serialize.NormSet
{
    public class Index
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("scoring_type")]
        public string ScoringType { get; set; }

        [JsonProperty("norm_count")]
        public long? NormCount { get; set; }

        [JsonProperty("disabled")]
        public bool? Disabled { get; set; }
    }
}
