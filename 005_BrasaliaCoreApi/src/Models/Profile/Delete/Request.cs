using Brasalia.Core.Api.Fields.Metadata;
using Brasalia.Core.Api.Models.Exceptions;
using Newtonsoft.Json;
using Brasalia.Core.Api.Models.Serialize.Profile;

namespace Brasalia.Core.Api.Models.Profile.Delete
{
    /// <summary>
    /// Deletion request, which sends the account password.
    /// </summary>
    public class Request : RequestMessage
    {
        [JsonProperty("password")]
        public string Password { get; set; }
    }
}
