/*
 * A client's assigned service package in list form. It holds assignment and optional expiry times,
 * total and used credit counts, refund and pause state, a cost discount and the package's Index
 * shape.
 */
using Brasalia.Core.Api.Fields;
using Newtonsoft.Json;
using System;

namespace Member.Base.Api.Models.Serialize.ClientServicePackage
{
    public class Index
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("assigned_at")]
        public DateTime AssignedAt { get; set; }
    
        [JsonProperty("expires_at")]
        public DateTime? ExpiresAt { get; set; }
    
        [JsonProperty("total_credits")]
        public long TotalCredits { get; set; }

        [JsonProperty("used_credits")]
        public long UsedCredits { get; set; }
        
        [JsonProperty("refunded")]
        public bool Refunded { get; set; }
        
        [JsonProperty("paused")]
        public bool Paused { get; set; }
        
        /// <summary>
        /// PauseStartOn and PauseEndOn are nullable, while Paused is a plain bool that defaults to
        /// false.
        /// </summary>
        [JsonProperty("pause_start_on")]
        public DateTime? PauseStartOn { get; set; }
        
        [JsonProperty("pause_end_on")]
        public DateTime? PauseEndOn { get; set; }

        [JsonProperty("cost_discount")]
        public Money CostDiscount { get; set; }

        [JsonProperty("service_package")]
        public ServicePackage.Index ServicePackage { get; set; }
    }
}
