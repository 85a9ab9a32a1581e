/*
 * Response for the workout list: one page of workout summaries plus a separate count field from
 * the JSON.
 */
using System.Collections.Generic;
using Member.Base.Api.Models.Serialize.Workout;
using Brasalia.Core.Api;
using Newtonsoft.Json;

namespace Member.Base.Api.Models.Workouts.Index {
    public class Response : Brasalia.Core.Api.ResponseMessage {
        [JsonProperty("workouts")]
        public List<Serialize.Workout.Index> Workouts { get; set; }

        [JsonProperty("count")]
        public long Count { get; set; }

    }
}
