/*
 * Request and response for looking up content provider clubs by id, full text and subscription
 * state, sorted by name and limited by a start/count window. Results come back under "data" as
 * core club lookup entries with a count.
 */
using System.Collections.Generic;
using Brasalia.Core.Api.Models.Serialize;
using Newtonsoft.Json;
using Club = Brasalia.Core.Api.Models.Serialize.Club;

namespace Member.Base.Api.Models.ContentProviderClubs.Lookup
{
    public class Request : Brasalia.Core.Api.RequestMessage
    {
        [JsonProperty("unified_filters")]
        public UnifiedFiltersHash UnifiedFilters { get; set; }
        [JsonProperty("unified_sorting")]
        public UnifiedSortingHash UnifiedSorting { get; set; }
        [JsonProperty("limit")]
        public LimitHash Limit { get; set; }

        public class UnifiedFiltersHash
        {
            /// <summary>
            /// A single nullable id, unlike the array id filters in other requests; null leaves it
            /// without a value.
            /// </summary>
            [JsonProperty("id")]
            public long? Id { get; set; }
            [JsonProperty("fulltext")]
            public string Fulltext { get; set; }
            /// <summary>
            /// Two independent nullable flags for product and content subscriptions; each can be
            /// true, false or left null.
            /// </summary>
            [JsonProperty("subscribed_on_products")]
            public bool? SubscribedOnProducts { get; set; }
            [JsonProperty("subscribed_on_content")]
            public bool? SubscribedOnContent { get; set; }
        }

        public class UnifiedSortingHash
        {
            [JsonProperty("name")]
            public bool? Name { get; set; }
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
        [JsonProperty("data")]
        public List<Club.Lookup> Data { get; set; }
        
        [JsonProperty("count")]
        public long Count { get; set; }
    }
}
