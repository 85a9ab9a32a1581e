/*
 * Describes one identity value with its last update time, the identity type it belongs to and any
 * errors. The nested type is IdentitiesType.Model, imported under an alias that matches the
 * property name.
 */
using System;
using Newtonsoft.Json;
using IdentitiesType = Brasalia.Core.Api.Models.Serialize.IdentitiesType;

namespace Brasalia.Core.Api.Models.Serialize.Identity
{
    public class Model
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }

        [JsonProperty("updated_at")]
        public DateTime UpdatedAt { get; set; }

        [JsonProperty("identities_type")]
        public IdentitiesType.Model IdentitiesType { get; set; }

        [JsonProperty("errors")]
        public Error.Index[] Errors { get; set; }
    }
}
