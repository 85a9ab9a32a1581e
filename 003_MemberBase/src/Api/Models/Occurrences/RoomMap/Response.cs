/*
 * Response returning one occurrence in its RoomMap serialized shape.
 */
using Brasalia.Core.Api;
using Newtonsoft.Json;

namespace Member.Base.Api.Models.Occurrences.RoomMap
{
    public class Response : ResponseMessage
    {
        [JsonProperty("occurrence")]
        public Member.Base.Api.Models.Serialize.Occurrence.RoomMap Occurrence { get; set; }
    }
}
