/*
 * Describes a kind of identity a club defines: its id, entity type, display name, a per-client
 * maximum and a minimum gap in days between changes, plus any errors returned with it.
 * Identity.Model embeds it under identities_type.
 */
using Newtonsoft.Json;

namespace Brasalia.Core.Api.Models.Serialize.IdentitiesType
{
    public class Model
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("entity_type")]
        public EntityTypeEnum EntityType { get; set; }

        [JsonProperty("display_name")]
        public string DisplayName { get; set; }

        [JsonProperty("max_per_client")]
        public int MaxPerClient { get; set; }

        [JsonProperty("min_days_between_changes")]
        public int MinDaysBetweenChanges { get; set; }

        [JsonProperty("club_id")]
        public long ClubId { get; set; }

        [JsonProperty("errors")]
        public Error.Index[] Errors { get; set; }
    }
}
