/*
 * Describes a service package as exchanged in JSON, with Newtonsoft names mapped through
 * JsonProperty attributes; the class only holds data and has no logic. Prices come as Money
 * values. The package's services and its user visibility rules come as lists of their own
 * serialize models, and an optional video comes as the nested VideoHash.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System;
using Brasalia.Core.Api.Fields;

using Cell = Brasalia.Core.Api.Fields;

namespace Member.Base.Api.Models.Serialize.ServicePackage
{
    public class Index
    {
        [JsonProperty("id")]
        public long Id { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("description")]
        public string Description { get; set; }
        [JsonProperty("logo_url")]
        public string LogoUrl { get; set; }
        [JsonProperty("service_package_image_url")]
        public string ServicePackageImageUrl { get; set; }
        [JsonProperty("video")]
        public VideoHash Video { get; set; }
        [JsonProperty("price")]
        public Money Price { get; set; }
        [JsonProperty("custom_price")]
        public Money CustomPrice { get; set; }
        [JsonProperty("product_id")]
        public long ProductId { get; set; }
        [JsonProperty("disabled")]
        public bool Disabled { get; set; }
        /// <summary>
        /// Nullable, so a null or missing subscribed value stays null and can be told apart from an
        /// explicit false.
        /// </summary>
        [JsonProperty("subscribed")]
        public bool? Subscribed { get; set; }
        [JsonProperty("subscribable")]
        public bool Subscribable { get; set; }
        [JsonProperty("pause_allowance_enabled")]
        public bool PauseAllowanceEnabled { get; set; }
        [JsonProperty("pause_allowance_type")]
        public string PauseAllowanceType { get; set; }
        /// <summary>
        /// Nullable so that a null limit in the JSON deserializes to null; a plain long would fail
        /// on a null value.
        /// </summary>
        [JsonProperty("pause_allowance_limit")]
        public long? PauseAllowanceLimit { get; set; }
        [JsonProperty("user_visibility")]
        public List<Models.Serialize.UserVisibility.Index> UserVisibility { get; set; }
        [JsonProperty("service_package_services")]
        public List<Models.Serialize.ServicePackageService.Index> ServicePackageServices { get; set; }
        [JsonProperty("subscription_payment_type")]
        public PaymentType SubscriptionPaymentType { get; set; }
        [JsonProperty("payee_id")]
        public long PayeeId { get; set; }
        [JsonProperty("tos")]
        public string Tos { get; set; }

        /// <summary>
        /// Nested object under the video key, holding a player URL and a file URL side by side.
        /// </summary>
        public class VideoHash
        {
            [JsonProperty("player_url")]
            public string PlayerUrl { get; set; }
            [JsonProperty("file_url")]
            public string FileUrl { get; set; }
        }
    }
}
