/*
 * Holds the reply to the trainer listing: the serializer model's Index items under trainers, plus
 * a count read from the count key.
 */
using System;
using System.Collections.Generic;
using Member.Base.Api.Models.Serialize.Trainer;
namespace Member.Base.Api.Models.Trainers.Index
{
    public class Response : Brasalia.Core.Api.ResponseMessage
    {
        [Newtonsoft.Json.JsonPropertyAttribute("trainers")]
        public List<Member.Base.Api.Models.Serialize.Trainer.Index> Trainers { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("count")]
        public long Count { get; set; }
    }
}
