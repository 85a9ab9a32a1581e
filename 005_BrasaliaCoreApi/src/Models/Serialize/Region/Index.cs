/*
 * Maps a region entry from JSON: id, name and a disabled flag.
 */
using Newtonsoft.Json;

namespace Brasalia.Core.Api.Models.Serialize.Region
{
    public class Index
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("disabled")]
        public bool Disabled { get; set; }
    }
}
