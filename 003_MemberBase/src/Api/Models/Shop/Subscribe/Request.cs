/*
 * Subscribes to one service package by id, with a promo code string that may be null; an unset
 * package id is sent as 0.
 */
namespace Member.Base.Api.Models.Shop.Subscribe
{
    public class Request : Brasalia.Core.Api.RequestMessage
    {
        [Newtonsoft.Json.JsonPropertyAttribute("service_package_id")]
        public long ServicePackageId { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("promocode")]
        public string Promocode { get; set; }
    }
}
