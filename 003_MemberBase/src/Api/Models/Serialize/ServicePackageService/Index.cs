/*
 * Describes one service entry inside a service package: its id, an amount, a price as a plain long
 * number rather than Money, and the full Service model it refers to.
 */
using Newtonsoft.Json;
using System;
using Brasalia.Core.Api.Fields;

using Root = Member.Base.Api.Models.Serialize.ServicePackageService;

namespace Member.Base.Api.Models.Serialize.ServicePackageService
{
    public class Index
    {
        [JsonProperty("id")]
        public long Id { get; set; }
        [JsonProperty("amount")]
        public long Amount { get; set; }
        [JsonProperty("price")]
        public long Price { get; set; }
        [JsonProperty("service")]
        public Service.Index Service { get; set; }
    }
}
