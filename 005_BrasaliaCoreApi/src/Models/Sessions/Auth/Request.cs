/*
 * Builds the sign-in request body. It holds several alternative credential groups: a token, the
 * nested Dll, Mgf and Ffuk objects, or email and password. It also carries an optional club id and
 * roles. Callers fill only the group they use; the unset ones stay null and are serialized
 * according to the serializer's null handling.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Brasalia.Core.Api.Models.Sessions.Auth
{
    public class Request : RequestMessage
    {
        [JsonProperty("brasalia_token")]
        public string BrasaliaToken { get; set; }

        [JsonProperty("club_id")]
        public long? ClubId { get; set; }

        /// <summary>
        /// Code, token and redirect URL sent together under "dll".
        /// </summary>
        [JsonProperty("dll")]
        public DllHash Dll { get; set; }

        [JsonProperty("mgf")]
        public MgfHash Mgf { get; set; }

        [JsonProperty("ffuk")]
        public FfukHash Ffuk { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        [JsonProperty("roles")]
        public List<string> Roles { get; set; }

        public class DllHash
        {
            [JsonProperty("code")]
            public string Code { get; set; }

            [JsonProperty("token")]
            public string Token { get; set; }

            [JsonProperty("redirect_url")]
            public string RedirectUrl { get; set; }
        }

        public class MgfHash
        {
            [JsonProperty("token")]
            public string Token { get; set; }
        }

        /// <summary>
        /// Holds an identifier along with its own email and password. These are separate from the
        /// top-level Email and Password fields.
        /// </summary>
        public class FfukHash
        {
            [JsonProperty("identifier")]
            public string Identifier { get; set; }

            [JsonProperty("email")]
            public string Email { get; set; }

            [JsonProperty("password")]
            public string Password { get; set; }
        }
    }
}
