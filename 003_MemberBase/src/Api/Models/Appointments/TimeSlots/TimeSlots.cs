/*
 * Request and response for fetching appointment time slots in a window from Since to Till. Both
 * bounds are plain DateTime values and are always sent, while the four id filters are nullable so
 * each can be left without a value.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Member.Base.Api.Models.Appointments.TimeSlots
{
    public class Request : Brasalia.Core.Api.RequestMessage
    {
        [JsonProperty("since")]
        public DateTime Since { get; set; }
        [JsonProperty("till")]
        public DateTime Till { get; set; }
        [JsonProperty("trainer_activity_id")]
        public long? TrainerActivityId { get; set; }
        [JsonProperty("service_id")]
        public long? ServiceId { get; set; }
        [JsonProperty("location_id")]
        public long? LocationId { get; set; }
        [JsonProperty("client_id")]
        public long? ClientId { get; set; }
    }

    public class Response : Brasalia.Core.Api.ResponseMessage
    {
        /// <summary>
        /// Serialize here is found by searching outward from this namespace, not through
        /// Brasalia.Core.
        /// </summary>
        [JsonProperty("time_slots")]
        public List<Serialize.TimeSlot.Index> TimeSlots { get; set; }
    }
}
