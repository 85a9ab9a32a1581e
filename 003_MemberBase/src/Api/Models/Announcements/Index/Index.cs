/*
 * Request and response shapes for listing announcements, mapped to JSON by Newtonsoft attributes.
 * A Request carries optional filters and a start/count window. The Response returns a list of core
 * announcement index entries with a count read from its own key. The nested hash classes exist
 * only to give the JSON its nested objects.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Member.Base.Api.Models.Announcements.Index
{   
    public class Request : Brasalia.Core.Api.RequestMessage
    {
        [JsonProperty("unified_filters")]
        public UnifiedFiltersHash UnifiedFilters { get; set; }
        [JsonProperty("limit")]
        public LimitHash Limit { get; set; }
        
        public class UnifiedFiltersHash
        {
            [JsonProperty("fulltext")]
            public string Fulltext { get; set; }
            [JsonProperty("starred")]
            public bool? Starred { get; set; }
            [JsonProperty("featured")]
            public bool? Featured { get; set; }
            [JsonProperty("kind")]
            public KindEnum? Kind { get; set; }
            /// <summary>
            /// Category and tag ids go out as JSON number arrays; null leaves the key without a
            /// list.
            /// </summary>
            [JsonProperty("category_ids")]
            public long[] CategoryIds { get; set; }
            [JsonProperty("tag_ids")]
            public long[] TagIds { get; set; }

            /// <summary>
            /// EnumMember gives each kind a wire name for serializers that honor it; without a
            /// string enum converter Newtonsoft writes the number, e.g. Pdf as 2.
            /// </summary>
            public enum KindEnum
            {
                [System.Runtime.Serialization.EnumMember(Value = "none")] None = 0, 
                [System.Runtime.Serialization.EnumMember(Value = "video")] Video,
                [System.Runtime.Serialization.EnumMember(Value = "pdf")] Pdf,
                [System.Runtime.Serialization.EnumMember(Value = "text")] Text,
            };
        }
        public class LimitHash
        {
            [JsonProperty("start")]
            public long Start { get; set; }
            [JsonProperty("count")]
            public long Count { get; set; }
        }
    }
    
    public class Response : Brasalia.Core.Api.ResponseMessage
    {
        [JsonProperty("announcements")]
        public List<Brasalia.Core.Api.Models.Serialize.Announcement.Index> Announcements { get; set; }
        
        [JsonProperty("count")]
        public long Count { get; set; }
    }
}
