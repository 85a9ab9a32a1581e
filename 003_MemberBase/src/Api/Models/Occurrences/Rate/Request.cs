/*
 * Request rating one occurrence with separate trainer and service ratings and a free-text comment.
 */
using Brasalia.Core.Api;
using Newtonsoft.Json;

namespace Member.Base.Api.Models.Occurrences.Rate
{
    public class Request : RequestMessage
    {
        [JsonProperty("occurrence_id")]
        public long OccurrenceId { get; set; }

        /// <summary>
        /// ushort, so negative ratings cannot be represented; no narrower bound is set here.
        /// </summary>
        [JsonProperty("trainer_rating")]
        public ushort TrainerRating { get; set; }

        [JsonProperty("service_rating")]
        public ushort ServiceRating { get; set; }

        [JsonProperty("comment")]
        public string Comment { get; set; }
    }
}
