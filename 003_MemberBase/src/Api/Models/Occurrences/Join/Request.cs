/*
 * Request for joining an occurrence, with optional client id, room map spot id and lock version,
 * each nullable so it can be omitted.
 */
using Brasalia.Core.Api;
using Newtonsoft.Json;

namespace Member.Base.Api.Models.Occurrences.Join
{
    public class Request : RequestMessage
    {
        [JsonProperty("client_id")]
        public long? ClientId { get; set; }

        [JsonProperty("room_map_spot_id")]
        public long? RoomMapSpotId { get; set; }

        [JsonProperty("lock_version")]
        public long? LockVersion { get; set; }
    }
}
