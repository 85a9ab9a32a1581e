/*
 * Reply model for listing activity categories. The activity_categories array is read into
 * Serialize.ActivityCategory.Index items, alongside a count value.
 */
using Brasalia.Core.Api;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Member.Base.Api.Models.ActivityCategories.Index
{
    public class Response : ResponseMessage
    {
        [JsonProperty("activity_categories")]
        public List<Member.Base.Api.Models.Serialize.ActivityCategory.Index> ActivityCategories { get; set; }

        [JsonProperty("count")]
        public long Count { get; set; }
    }
}
