/*
 * Represents one door access record: the user, as a core-library lookup, the door, as Door.Lookup,
 * and the time.
 */
#pragma warning disable 108 // Disable "CS0108 '{derivedDto}.ToJson()' hides inherited member '{dtoBase}.ToJson()'. Use the new keyword if hiding was intended."

namespace Member.Base.Api.Models.Serialize.DoorAccessLog
{
    using Newtonsoft = global::Newtonsoft;
        
    
    public class Index
    {
        [Newtonsoft.Json.JsonProperty("id")]
        public long Id { get; set; }
    
        [Newtonsoft.Json.JsonProperty("user")]
        public Brasalia.Core.Api.Models.Serialize.User.Lookup User { get; set; }
    
        [Newtonsoft.Json.JsonProperty("door")]
        public Member.Base.Api.Models.Serialize.Door.Lookup Door { get; set; }
    
        /// <summary>
        /// The timestamp is kept as the raw JSON string, and no date parsing happens here.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("timestamp")]
        public string Timestamp { get; set; }
    }
}
