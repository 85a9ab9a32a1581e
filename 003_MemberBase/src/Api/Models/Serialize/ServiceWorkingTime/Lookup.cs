/*
 * Short JSON form of a working-time entry with only its id, title, description and image URL, and
 * no colour, flags or services.
 */
using Newtonsoft.Json;

namespace Member.Base.Api.Models.Serialize.ServiceWorkingTime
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
