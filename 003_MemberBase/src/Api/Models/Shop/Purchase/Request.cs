/*
 * Starts a purchase of a list of items typed as the core Purchase Form. The body also holds
 * success and failure URLs, an optional target user, an optional location and a promo code string.
 */
using System.Collections.Generic;
using Brasalia.Core.Api.Models.Serialize.Purchase;
namespace Member.Base.Api.Models.Shop.Purchase
{
    public class Request : Brasalia.Core.Api.RequestMessage
    {
        [Newtonsoft.Json.JsonPropertyAttribute("success_url")]
        public string SuccessUrl { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("failure_url")]
        public string FailureUrl { get; set; }

        /// <summary>
        /// TargetUserId and LocationId are nullable, so either can stay unset and go out as null.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("target_user_id")]
        public long? TargetUserId { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("location_id")]
        public long? LocationId { get; set; }

        /// <summary>
        /// A null Purchases list and an empty one serialize differently, as null and [].
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("purchases")]
        public List<Form> Purchases { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("promocode")]
        public string Promocode { get; set; }
    }
}
