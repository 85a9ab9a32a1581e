/*
 * Shared response for occurrence actions, returning one occurrence in its Form serialized shape.
 */
using Brasalia.Core.Api;
using Member.Base.Api.Models.Serialize.Occurrence;
using Newtonsoft.Json;

namespace Member.Base.Api.Models.Occurrences
{
    public class ActionResponse : ResponseMessage
    {
        [JsonProperty("occurrence")]
        public Form Occurrence { get; set; }
    }
}
