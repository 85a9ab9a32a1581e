/*
 * Holds the reply to the workout category listing: the serializer model's Index items under data,
 * with a separate count read from the count key.
 */
using System;
using System.Collections.Generic;
using Member.Base.Api.Models.Serialize.WorkoutCategory;
namespace Member.Base.Api.Models.WorkoutCategories.Index
{
    public class Response : Brasalia.Core.Api.ResponseMessage
    {
        [Newtonsoft.Json.JsonPropertyAttribute("data")]
        public List<Member.Base.Api.Models.Serialize.WorkoutCategory.Index> Data { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("count")]
        public long Count { get; set; }
    }
}
