/*
 * Credit card reference with an optional id and a display title.
 */
using System;
using Brasalia.Core.Api.Fields;
using Newtonsoft.Json;

namespace Brasalia.Core.Api.Models.Serialize.CreditCard
{
    public class Index
    {
        [JsonProperty("id")]
        public long? Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }
    }
}
