/*
 * Holds the short JSON form of a door: id, title, description and image URL. DoorAccessLog.Index
 * uses it as its Door value.
 */
#pragma warning disable 108 // Disable "CS0108 '{derivedDto}.ToJson()' hides inherited member '{dtoBase}.ToJson()'. Use the new keyword if hiding was intended."

namespace Member.Base.Api.Models.Serialize.Door
{
    using Newtonsoft = global::Newtonsoft;
        
    
    public class Lookup
    {
        [Newtonsoft.Json.JsonProperty("id")]
        public long Id { get; set; }
    
        [Newtonsoft.Json.JsonProperty("title")]
        public string Title { get; set; }
    
        [Newtonsoft.Json.JsonProperty("description")]
        public string Description { get; set; }
    
        [Newtonsoft.Json.JsonProperty("image_url")]
        public string ImageUrl { get; set; }
    }
}
