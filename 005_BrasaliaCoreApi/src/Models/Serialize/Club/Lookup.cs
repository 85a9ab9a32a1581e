/*
 * Small club lookup item with id, title, description and image URL for lists.
 */
using System.Linq;
using Brasalia.Core.Api.Fields;
using Newtonsoft.Json;

namespace Brasalia.Core.Api.Models.Serialize.Club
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
