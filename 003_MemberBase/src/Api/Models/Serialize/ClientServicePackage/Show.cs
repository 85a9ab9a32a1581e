/*
 * Detailed form of a client's service package. It has the Index form's fields plus pause allowance
 * used and a list of dates, and uses the package's Show shape.
 */
using Brasalia.Core.Api.Fields;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Member.Base.Api.Models.Serialize.ClientServicePackage
{
    public class Show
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

        [JsonProperty("cost_discount")]
        public Money CostDiscount { get; set; }

        [JsonProperty("pause_allowance_used")]
        public long PauseAllowanceUsed { get; set; }

        [JsonProperty("paused")]
        public bool Paused { get; set; }

        [JsonProperty("pause_start_on")]
        public DateTime? PauseStartOn { get; set; }

        /// <summary>
        /// The JSON key future_installment_dates maps to PossiblePauseDates, so the C# name and
        /// wire name differ; search by the key when tracing it.
        /// </summary>
        [JsonProperty("future_installment_dates")]
        public List<DateTime> PossiblePauseDates { get; set; }

        [JsonProperty("pause_end_on")]
        public DateTime? PauseEndOn { get; set; }

        /// <summary>
        /// Uses ServicePackage.Show where the Index form uses ServicePackage.Index.
        /// </summary>
        [JsonProperty("service_package")]
        public ServicePackage.Show ServicePackage { get; set; }
    }
}
