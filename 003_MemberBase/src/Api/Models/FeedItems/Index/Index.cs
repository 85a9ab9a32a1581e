/*
 * Request and response bodies for listing feed items. The request carries an optional id filter,
 * an empty sorting object and a start/count page window. The response returns one page of
 * serialized feed items with a count.
 */
using Brasalia.Core.Api;
using System.Collections.Generic;
using Newtonsoft.Json;
using Member.Base.Api.Models.Serialize.FeedItem;
using Member.Base.Api.Models.Serialize;

namespace Member.Base.Api.Models.FeedItems.Index
{
    public class Request : RequestMessage
    {
        [JsonProperty("unified_filters")]
        public UnifiedFiltersHash UnifiedFilters { get; set; }

        public class UnifiedFiltersHash
        {
            [JsonProperty("id")]
            public long? Id { get; set; }
        }

        [JsonProperty("unified_sorting")]
        public UnifiedSortingHash UnifiedSorting { get; set; }

        /// <summary>
        /// Declares no properties, so an instance carries no sorting criteria.
        /// </summary>
        public class UnifiedSortingHash
        {
        }

        [JsonProperty("limit")]
        public LimitHash Limit { get; set; }

        public class LimitHash
        {
            [JsonProperty("start")]
            public long Start { get; set; }

            [JsonProperty("count")]
            public long Count { get; set; }
        }
    }

    public class Response : ResponseMessage
    {
        /// <summary>
        /// Fully qualified because the enclosing namespace is itself named Index, which would
        /// otherwise hide the serialized Index type.
        /// </summary>
        [JsonProperty("data")]
        public List<Serialize.FeedItem.Index> Data { get; set; }

        [JsonProperty("count")]
        public long Count { get; set; }
    }
}
