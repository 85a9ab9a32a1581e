/*
 * Holds the reply to the trainer activity listing: the serializer model's Index items under
 * trainer_activities, plus a count read from the count key.
 */
using System;
using System.Collections.Generic;
using Member.Base.Api.Models.Serialize.TrainerActivity;
namespace Member.Base.Api.Models.TrainerActivities.Index
{
    public class Response : Brasalia.Core.Api.ResponseMessage
    {
        [Newtonsoft.Json.JsonPropertyAttribute("trainer_activities")]
        public List<Member.Base.Api.Models.Serialize.TrainerActivity.Index> TrainerActivities { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("count")]
        public long Count { get; set; }
    }
}
