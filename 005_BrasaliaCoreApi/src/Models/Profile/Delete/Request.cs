/*
 * Request body for profile deletion, carrying the password under the "password" key.
 */
using Newtonsoft.Json;
using Brasalia.Core.Api.Models.Serialize.Profile;

namespace Brasalia.Core.Api.Models.Profile.Delete
{
    public class Request : RequestMessage
    {
        [JsonProperty("password")]
        public string Password { get; set; }
    }
}
