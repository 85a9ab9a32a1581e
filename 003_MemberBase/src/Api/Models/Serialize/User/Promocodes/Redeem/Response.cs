/*
 * Reply to redeeming a promocode, carrying the resulting promotion under the promo key as the
 * Promotion Form model.
 */
using Brasalia.Core.Api;
using Brasalia.Core.Api.Fields;
using Brasalia.Core.Api.Models.Serialize.User;
using Newtonsoft.Json;
using Promotion = Member.Base.Api.Models.Serialize.Promotion;


using Cell = Brasalia.Core.Api.Fields;

namespace Member.Base.Api.Models.Serialize.User.Promocodes.Redeem
{
    public class Response : ResponseMessage
    {
        [JsonProperty("promo")]
        public Promotion.Form Promo { get; set; }
    }
}
