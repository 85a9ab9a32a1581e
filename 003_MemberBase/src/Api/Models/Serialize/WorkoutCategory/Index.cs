/*
 * A workout category with its colour, logo, hidden flag and starred state. The key is spelled
 * colour in the JSON, and the mapping uses that exact string.
 */
using Newtonsoft.Json;
using SQLite;

using Root = Member.Base.Api.Models.Serialize.WorkoutCategory;

namespace Member.Base.Api.Models.Serialize.WorkoutCategory
{
    public class Index
    {
        [JsonProperty("id")]
        public long Id { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("description")]
        public string Description { get; set; }
        [JsonProperty("colour")]
        public string Colour { get; set; }
        [JsonProperty("hidden")]
        public bool Hidden { get; set; }
        [JsonProperty("logo_url")]
        public string LogoUrl { get; set; }        
        [JsonProperty("starred")]
        public bool Starred { get; set; }
    }
}
