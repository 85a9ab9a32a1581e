/*
 * Lookup of a user by identity. The request filters on an identity value and an identity type id.
 * The response returns a single user Lookup rather than a list.
 */
using Brasalia.Core.Api;
using Brasalia.Core.Api.Models.Serialize.User;
using Newtonsoft.Json;

namespace Member.Base.Api.Models.Identities.Users
{
    public class Request : RequestMessage
    {
        [JsonProperty("unified_filters")]
        public UnifiedFiltersHash UnifiedFilters { get; set; }

        public class UnifiedFiltersHash
        {
            [JsonProperty("value")]
            public string Value { get; set; }

            [JsonProperty("identities_type_id")]
            public long IdentitiesTypeId { get; set; }
        }
    }

    public class Response : ResponseMessage
    {
        [JsonProperty("user")]
        public Lookup User { get; set; }
    }
}
