/*
 * Receives the current version string and a URL sent back with it.
 */
using Newtonsoft.Json;

namespace Brasalia.Core.Api.Models.Versions.Check
{
    public class Response : ResponseMessage
    {
        [JsonProperty("version")]
        public string Version { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }
    }
}
