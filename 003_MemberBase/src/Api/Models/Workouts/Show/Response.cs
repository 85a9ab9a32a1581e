/*
 * Response for a single workout, carrying its detailed form under the JSON key workout.
 */
using Member.Base.Api.Models.Serialize.Workout;
using Newtonsoft.Json;

namespace Member.Base.Api.Models.Workouts.Show {
    public class Response : Brasalia.Core.Api.ResponseMessage {
        [JsonProperty("workout")]
        public Serialize.Workout.Show Workout { get; set; }
    }
}
