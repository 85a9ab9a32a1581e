/*
 * Request for updating an identity. The top-level id picks the record, and the nested hash carries
 * the new value and the user id.
 */
using Brasalia.Core.Api;
using Brasalia.Core.Api.Models.Serialize.Identity;
using Newtonsoft.Json;

namespace Member.Base.Api.Models.Identities.Update
{
    public class Request : RequestMessage
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("identity")]
        public IdentityHash Identity { get; set; }

        public class IdentityHash
        {
            [JsonProperty("value")]
            public string Value { get; set; }

            /// <summary>
            /// Non-nullable long whose default is 0 when not set.
            /// </summary>
            [JsonProperty("user_id")]
            public long UserId { get; set; }
        }
    }
}
