/*
 * Response body that returns the profile form, the same type the update request sends.
 */
using Newtonsoft.Json;
using Brasalia.Core.Api.Models.Serialize.Profile;

namespace Brasalia.Core.Api.Models.Profile.Update
{
    public class Response : ResponseMessage
    {
        [JsonProperty("user")]
        public Serialize.Profile.Form User { get; set; }
    }
}
