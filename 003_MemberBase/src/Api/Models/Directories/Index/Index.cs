/*
 * Request and response for listing directories, filtered by region ids and full text, limited by a
 * start/count window and sorted by name. The response holds detailed Show entries rather than
 * index entries, plus a count.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Member.Base.Api.Models.Directories.Index
{
    public class Request : Brasalia.Core.Api.RequestMessage
    {
        [JsonProperty("unified_filters")]
        public UnifiedFiltersHash UnifiedFilters { get; set; }
        
        [JsonProperty("limit")]
        public LimitHash Limit { get; set; }
        
        [JsonProperty("unified_sorting")]
        public UnifiedSortingHash UnifiedSorting { get; set; }

        public class UnifiedFiltersHash
        {
            /// <summary>
            /// Region ids are a list of strings; null leaves the filter without a list, while an
            /// empty list sends [].
            /// </summary>
            [JsonProperty("region_ids")]
            public List<string> RegionIds { get; set; }
            
            [JsonProperty("fulltext")]
            public string Fulltext { get; set; }
        }
        
        public class LimitHash
        {
            [JsonProperty("start")]
            public long Start { get; set; }
            
            [JsonProperty("count")]
            public long Count { get; set; }
        }

        public class UnifiedSortingHash
        {
            [JsonProperty("name")]
            public bool? Name { get; set; }
        }
    }
    
    public class Response : Brasalia.Core.Api.ResponseMessage
    {
        /// <summary>
        /// Serialize resolves by searching outward from this namespace, and each entry uses the
        /// detailed Show model.
        /// </summary>
        [JsonProperty("directories")]
        public List<Serialize.Directory.Show> Directories { get; set; }
        
        [JsonProperty("count")]
        public long Count { get; set; }
    }
}
