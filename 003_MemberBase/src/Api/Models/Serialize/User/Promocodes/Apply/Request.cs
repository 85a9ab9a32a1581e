/*
 * Request to apply a promocode to a list of purchases. It is sent through the core RequestMessage
 * base, with the purchases and the code as its two JSON fields.
 */
using Brasalia.Core.Api;
using Brasalia.Core.Api.Fields;
using Brasalia.Core.Api.Models.Serialize.User;
using Newtonsoft.Json;
using System.Collections.Generic;


using Cell = Brasalia.Core.Api.Fields;

namespace Member.Base.Api.Models.Serialize.User.Promocodes.Apply
{
    public class Request : RequestMessage
    {
        [JsonProperty("purchases")]
        public List<Brasalia.Core.Api.Models.Serialize.Purchase.Form> Purchases { get; set; }
        [JsonProperty("promocode")]
        public string Promocode { get; set; }
    }
}
