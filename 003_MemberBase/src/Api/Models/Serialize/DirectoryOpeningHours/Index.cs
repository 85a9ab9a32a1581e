/*
 * Holds one opening-hours row deserialized from JSON. DirectoryId ties it to the directory entry
 * whose OpeningHours list carries it.
 */
#pragma warning disable 108 // Disable "CS0108 '{derivedDto}.ToJson()' hides inherited member '{dtoBase}.ToJson()'. Use the new keyword if hiding was intended."

namespace Member.Base.Api.Models.Serialize.DirectoryOpeningHours
{
    using Newtonsoft = global::Newtonsoft;
        
    
    public class Index
    {
        [Newtonsoft.Json.JsonProperty("id")]
        public long Id { get; set; }
    
        [Newtonsoft.Json.JsonProperty("directory_id")]
        public long DirectoryId { get; set; }
    
        [Newtonsoft.Json.JsonProperty("title")]
        public string Title { get; set; }
    
        /// <summary>
        /// Start and end times stay as raw strings, and nothing here parses them.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("start_time")]
        public string StartTime { get; set; }
    
        [Newtonsoft.Json.JsonProperty("end_time")]
        public string EndTime { get; set; }
    }
}
