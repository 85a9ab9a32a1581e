/*
 * Full form of a norm set: the same id, title, scoring type and disabled flag as the summary form,
 * with the norm list itself in place of a count.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Brasalia.Core.Api.Models.Serialize.NormSet
{
    public class Show
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("scoring_type")]
        public string ScoringType { get; set; }

        [JsonProperty("disabled")]
        public bool? Disabled { get; set; }

        [JsonProperty("norms")]
        public List<Norm.Show> Norms { get; set; }
    }
}
