/*
 * Paged region listing. The request filters by optional id, disabled flag and fulltext string,
 * plus a start/count window. The response returns region Index items from the core library
 * together with a count.
 */
using Brasalia.Core.Api;
using Brasalia.Core.Api.Models.Serialize.Region;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Member.Base.Api.Models.Regions.Index
{
    public class Request : RequestMessage
    {
        [JsonProperty("unified_filters")]
        public UnifiedFiltersHash UnifiedFilters { get; set; }

        public class UnifiedFiltersHash
        {
            [JsonProperty("id")]
            public long? Id { get; set; }

            [JsonProperty("disabled")]
            public bool? Disabled { get; set; }

            [JsonProperty("fulltext")]
            public string Fulltext { get; set; }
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
        /// Fully qualified since this namespace ends in Index, which would otherwise shadow the
        /// type name.
        /// </summary>
        [JsonProperty("regions")]
        public List<Brasalia.Core.Api.Models.Serialize.Region.Index> Regions { get; set; }

        [JsonProperty("count")]
        public long Count { get; set; }
    }
}
