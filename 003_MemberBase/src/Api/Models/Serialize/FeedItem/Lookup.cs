/*
 * Describes a single feed item from JSON, including its categories, a media file link and a kind
 * mapped from strings such as video or pdf.
 */
#pragma warning disable 108 // Disable "CS0108 '{derivedDto}.ToJson()' hides inherited member '{dtoBase}.ToJson()'. Use the new keyword if hiding was intended."

namespace Member.Base.Api.Models.Serialize.FeedItem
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
    
        [Newtonsoft.Json.JsonProperty("categories")]
        public System.Collections.Generic.List<string> Categories { get; set; }
    
        /// <summary>
        /// The JSON key is file_url while the property is MediaFileUrl, so a search by the JSON
        /// name will not find this property.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("file_url")]
        public string MediaFileUrl { get; set; }

        /// <summary>
        /// This is nullable, so a missing or null kind reads as null instead of KindEnum.None.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("kind")]
        public KindEnum? Kind { get; set; }
    
        /// <summary>
        /// Each EnumMember value is the lowercase string paired with a kind, and the numbers are
        /// fixed from 0 to 5. A new kind needs both a member and its string.
        /// </summary>
        public enum KindEnum
        {
            [System.Runtime.Serialization.EnumMember(Value = @"none")]
            None = 0,
            [System.Runtime.Serialization.EnumMember(Value = @"video")]
            Video = 1,
            [System.Runtime.Serialization.EnumMember(Value = @"pdf")]
            Pdf = 2,
            [System.Runtime.Serialization.EnumMember(Value = @"text")]
            Text = 3,
            [System.Runtime.Serialization.EnumMember(Value = @"preview")]
            Preview = 4,
            [System.Runtime.Serialization.EnumMember(Value = @"timer")]
            Timer = 5,
        }
    }
}
