/*
 * Sends a password change wrapped under the "user" key.
 */
using Brasalia.Core.Api.Models.Serialize.User;
using Newtonsoft.Json;

namespace Brasalia.Core.Api.Models.Sessions.ChangePassword
{
    public class Request : RequestMessage
    {
        [JsonProperty("user")]
        public Password User { get; set; }
    }
}
