/*
 * Response body that wraps a single profile form under the "user" key.
 */
using Newtonsoft.Json;
using Brasalia.Core.Api.Models.Serialize.Profile;

namespace Brasalia.Core.Api.Models.Profile.Show
{
    public class Response : ResponseMessage
    {
        [JsonProperty("user")]
        public Serialize.Profile.Form User { get; set; }
    }
}
