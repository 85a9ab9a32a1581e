/*
 * Holds a page of tags, typed as the core Tag Index model, together with a count read from the
 * count key.
 */
using System;
using System.Collections.Generic;
using Brasalia.Core.Api.Models.Serialize.Tag;
namespace Member.Base.Api.Models.Tags.Index
{
    public class Response : Brasalia.Core.Api.ResponseMessage
    {
        [Newtonsoft.Json.JsonPropertyAttribute("tags")]
        public List<Brasalia.Core.Api.Models.Serialize.Tag.Index> Tags { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("count")]
        public long Count { get; set; }
    }
}
