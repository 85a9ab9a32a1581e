/*
 * Request body that sends a profile form under the "user" key.
 */
using Newtonsoft.Json;
using Brasalia.Core.Api.Models.Serialize.Profile;

namespace Brasalia.Core.Api.Models.Profile.Update
{
    public class Request : RequestMessage
    {
        [JsonProperty("user")]
        public Serialize.Profile.Form User { get; set; }
    }
}
