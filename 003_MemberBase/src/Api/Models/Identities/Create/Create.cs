/*
 * Models for creating an identity. The request nests type, value and identity-type id under
 * "identity". The response returns the stored identity as the core library's Identity Model.
 */
using Brasalia.Core.Api;
using Brasalia.Core.Api.Models.Serialize.Identity;
using Newtonsoft.Json;

namespace Member.Base.Api.Models.Identities.Create
{
    public class Request : RequestMessage
    {
        [JsonProperty("identity")]
        public IdentityHash Identity { get; set; }

        public class IdentityHash
        {
            [JsonProperty("type")]
            public string Type { get; set; }

            [JsonProperty("value")]
            public string Value { get; set; }

            /// <summary>
            /// Non-nullable long, so it cannot express "unset"; its default is 0.
            /// </summary>
            [JsonProperty("identities_type_id")]
            public long IdentitiesTypeId { get; set; }
        }
    }

    public class Response : ResponseMessage
    {
        [JsonProperty("identity")]
        public Model Identity { get; set; }
    }
}
