/*
 * Request that redeems a promocode, wrapping the code in a nested object so the body holds promo
 * and, inside it, code.
 */
using Brasalia.Core.Api;
using Brasalia.Core.Api.Fields;
using Brasalia.Core.Api.Models.Serialize.User;
using Newtonsoft.Json;
using Promotion = Member.Base.Api.Models.Serialize.Promotion;


using Cell = Brasalia.Core.Api.Fields;

namespace Member.Base.Api.Models.Serialize.User.Promocodes.Redeem
{
    /// <summary>
    /// Holds only the code string under the code key.
    /// </summary>
    public class Promo
    {
        [JsonProperty("code")]
        public string Code { get; set; }
    }

    public class Request : RequestMessage
    {
        [JsonProperty("promo")]
        public Promo Promo { get; set; }
    }
}
