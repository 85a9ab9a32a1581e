/*
 * A time span from Since to Till with the trainer activity it belongs to; both times are
 * non-nullable, so a missing value is left at DateTime.MinValue.
 */
using Newtonsoft.Json;
using System;
using SQLite;


using Cell = Member.Base.Api.Models.Serialize.TrainerActivity;

namespace Member.Base.Api.Models.Serialize.TimeSlot
{
    public class Index
    {
        [JsonProperty("since")]
        public DateTime Since { get; set; }
        [JsonProperty("till")]
        public DateTime Till { get; set; }

        [JsonProperty("trainer_activity")]
        public Cell.Index TrainerActivity { get; set; }
    }
}
