/*
 * Six relationship counts between a user and a trainer, as integers read from JSON.
 */
using Newtonsoft.Json;
using SQLite;

namespace Member.Base.Api.Models.Serialize.Trainer
{
    public class RelationshipsHash
    {
        [JsonProperty("has_active_package_with")]
        public int HasActivePackageWith { get; set; }

        [JsonProperty("has_package_with")]
        public int HasPackageWith { get; set; }

        [JsonProperty("has_booking_with")]
        public int HasBookingWith { get; set; }

        [JsonProperty("has_assessment_with")]
        public int HasAssessmentWith { get; set; }

        [JsonProperty("has_workout_from")]
        public int HasWorkoutFrom { get; set; }

        [JsonProperty("is_allocated_to")]
        public int IsAllocatedTo { get; set; }

        /// <summary>
        /// True when the six counts add up to more than zero: 0,1,0,0,0,0 sums to 1 and gives true,
        /// while all zeros gives false. Not stored by SQLite.
        /// </summary>
        [Ignore]
        public bool HasRelationships => (HasActivePackageWith + HasPackageWith + HasBookingWith + HasAssessmentWith + HasWorkoutFrom + IsAllocatedTo) > 0;

    }
}
