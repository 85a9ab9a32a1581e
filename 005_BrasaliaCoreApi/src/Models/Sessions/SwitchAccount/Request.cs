/*
 * Sends the id of the account to switch to.
 */
using Newtonsoft.Json;

namespace Brasalia.Core.Api.Models.Sessions.SwitchAccount
{
    public class Request : RequestMessage
    {
        [JsonProperty("user_id")]
        public long UserId { get; set; }
    }
}
