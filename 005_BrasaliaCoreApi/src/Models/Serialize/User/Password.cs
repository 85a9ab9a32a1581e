/*
 * Carries a password change, with current, new and confirmation fields. The same shape comes back
 * from the server, which fills Errors in its reply.
 */
using Brasalia.Core.Api.Models.Serialize.Error;
using Newtonsoft.Json;

namespace Brasalia.Core.Api.Models.Serialize.User
{
    public class Password
    {
        /// <summary>
        /// Param is optional
        /// </summary>
        [JsonProperty("current_password")]
        public string CurrentPassword { get; set; }

        [JsonProperty("password")]
        public string NewPassword { get; set; }

        [JsonProperty("password_confirmation")]
        public string PasswordConfirmation { get; set; }

        [JsonProperty("errors")]
        public Index[] Errors { get; set; }
    }
}
