/*
 * Diary entry read from JSON. Every field after the description is nullable, so an entry can leave
 * the exercise, workout and set details empty without them turning into zeros.
 */
using System;
using Newtonsoft.Json;

namespace Brasalia.Core.Api.Models.Serialize.Diary
{
    public class Index
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("category")]
        public string Category { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("deleted")]
        public bool? Deleted { get; set; }

        /// <summary>
        /// Null when the key is missing or null, not DateTime.MinValue.
        /// </summary>
        [JsonProperty("created_at")]
        public DateTime? CreatedAt { get; set; }

        [JsonProperty("exercise_id")]
        public long? ExerciseId { get; set; }

        [JsonProperty("workout_id")]
        public long? WorkoutId { get; set; }

        [JsonProperty("exercise_sets")]
        public long? ExerciseSets { get; set; }

        [JsonProperty("exercise_reps")]
        public long? ExerciseReps { get; set; }

        [JsonProperty("exercise_weight")]
        public long? ExerciseWeight { get; set; }
    }
}
