/*
 * Maps a service category from JSON. It carries a separate member-app name beside the plain name,
 * a description, and logo and video URLs.
 */
using Newtonsoft.Json;

namespace Brasalia.Core.Api.Models.Serialize.ServiceCategory
{
    public class Index
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("name_in_member_app")]
        public string NameInMemberApp { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("logo_url")]
        public string LogoUrl { get; set; }

        [JsonProperty("video_url")]
        public string VideoUrl { get; set; }
    }
}
