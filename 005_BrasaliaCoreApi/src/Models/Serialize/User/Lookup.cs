/*
 * Maps a short user lookup entry, with id, title, description and image, used for lists and
 * pickers.
 */
using Newtonsoft.Json;

namespace Brasalia.Core.Api.Models.Serialize.User
{
    public class Lookup
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("image_url")]
        public string ImageUrl { get; set; }
    }
}
