#pragma warning disable 108 // Disable "CS0108 '{derivedDto}.ToJson()' hides inherited member '{dtoBase}.ToJson()'. Use the new keyword if hiding was intended."

namespace Member.Base.Api.Models.Serialize.FeedItem
{
    using Newtonsoft = global::Newtonsoft;
        
    
    /// <summary>
    /// Feed item where the id and item are passed separately so additional is not required to be set
    /// </summary>
    public class Index
    {
        /// <summary>
        /// Feed item id
        /// </summary>
        [Newtonsoft.Json.JsonProperty("id")]
        public long Id { get; set; }
    
        /// <summary>
        /// The actual feed. This can reference one of the deserialized types or the data will be set in additional data
        /// </summary>
        [Newtonsoft.Json.JsonProperty("item")]
        public Lookup Item { get; set; }
    }
}
