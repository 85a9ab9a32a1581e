/*
 * Carries an identity's authentication data from JSON: a nullable id, a uid and two token strings.
 */
using Newtonsoft.Json;

namespace Brasalia.Core.Api.Models.Serialize.Identity
{
    public class Auth
    {
        [JsonProperty("id")]
        public long? Id { get; set; }

        [JsonProperty("uid")]
        public string Uid { get; set; }

        [JsonProperty("token")]
        public string Token { get; set; }

        [JsonProperty("brasalia_token")]
        public string BrasaliaToken { get; set; }
    }
}
