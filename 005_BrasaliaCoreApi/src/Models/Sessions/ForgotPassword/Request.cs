/*
 * Sends the email for a password reset, nested as user.email in JSON.
 */
using Newtonsoft.Json;

namespace Brasalia.Core.Api.Models.Sessions.ForgotPassword
{
    public class Request : RequestMessage
    {
        [JsonProperty("user")]
        public UserHash User { get; set; }

        public class UserHash
        {
            [JsonProperty("email")]
            public string Email { get; set; }
        }
    }
}
