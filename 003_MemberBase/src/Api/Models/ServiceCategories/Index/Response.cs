/*
 * Reply listing service categories from the core library, together with a count field that is read
 * as sent rather than computed from the list.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

using Cell = Brasalia.Core.Api.Models.Serialize.ServiceCategory;

namespace Member.Base.Api.Models.ServiceCategories.Index
{
    public class Response : Brasalia.Core.Api.ResponseMessage
    {
        [JsonProperty("service_categories")]
        public List<Cell.Index> ServiceCategories { get; set; }
        [JsonProperty("count")]
        public long Count { get; set; }
    }
}
