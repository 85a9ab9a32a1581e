/*
 * Receives the password-change reply, whose User part may carry Errors.
 */
using Brasalia.Core.Api.Models.Serialize.User;
using Newtonsoft.Json;

namespace Brasalia.Core.Api.Models.Sessions.ChangePassword
{
    public class Response : ResponseMessage
    {
        [JsonProperty("user")]
        public Password User { get; set; }
    }
}
