/*
 * Response body listing countries, each a Country from the core Fields namespace, under the key
 * "countries".
 */
using System.Collections.Generic;
using Brasalia.Core.Api.Fields;
using Newtonsoft.Json;

namespace Member.Base.Api.Models.Countries.Index
{
    public class Response : Brasalia.Core.Api.ResponseMessage
    {
        [JsonProperty("countries")]
        public List<Country> Countries { get; set; }
    }
}
