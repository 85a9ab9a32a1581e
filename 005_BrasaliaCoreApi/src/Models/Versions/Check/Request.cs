/*
 * Sends the app name and platform to ask for the current version. Platform is a string, so the
 * PlatformEnum texts are not applied here; the caller supplies the text itself.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Brasalia.Core.Api.Models.Versions.Check
{
    public class Request : RequestMessage
    {
        [JsonProperty("app")]
        public string App { get; set; }

        // ATTENTION: MUST USE STRING FOR API VALUES
        [JsonProperty("platform")]
        public string Platform { get; set; }

        public enum PlatformEnum
        {
            [EnumMember(Value = "none")] None,
            [EnumMember(Value = "ios")] Ios,
            [EnumMember(Value = "android")] Android,
        }
    }
}
