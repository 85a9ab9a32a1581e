/*
 * Reply model for listing announcement categories. Its items use the serialize model from
 * Brasalia.Core.Api rather than the Member.Base serialize namespace used for activity categories,
 * and a count comes with them.
 */
using Brasalia.Core.Api;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Member.Base.Api.Models.AnnouncementCategories.Index
{
    public class Response : ResponseMessage
    {
        [JsonProperty("announcement_categories")]
        public List<Brasalia.Core.Api.Models.Serialize.AnnouncementCategory.Index> AnnouncementCategories { get; set; }

        [JsonProperty("count")]
        public long Count { get; set; }
    }
}
