/*
 * Holds the reply to the service listing: the serializer model's Index items under services, plus
 * a count read from the count key.
 */
using System;
using System.Collections.Generic;
using Member.Base.Api.Models.Serialize.Service;
namespace Member.Base.Api.Models.Services.Index
{
    public class Response : Brasalia.Core.Api.ResponseMessage
    {
        [Newtonsoft.Json.JsonPropertyAttribute("services")]
        public List<Member.Base.Api.Models.Serialize.Service.Index> Services { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("count")]
        public long Count { get; set; }
    }
}
