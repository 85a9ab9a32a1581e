/*
 * Groups one room map view: its id, the trainer as a user lookup, the client spots and the room
 * map itself.
 */
#pragma warning disable 108 // Disable "CS0108 '{derivedDto}.ToJson()' hides inherited member '{dtoBase}.ToJson()'. Use the new keyword if hiding was intended."

namespace Member.Base.Api.Models.Serialize.Occurrence
{
    using Newtonsoft = global::Newtonsoft;
        
    
    public class RoomMap
    {
        [Newtonsoft.Json.JsonProperty("id")]
        public long Id { get; set; }
    
        [Newtonsoft.Json.JsonProperty("trainer")]
        public Brasalia.Core.Api.Models.Serialize.User.Lookup Trainer { get; set; }
    
        [Newtonsoft.Json.JsonProperty("occurrence_client_spots")]
        public System.Collections.Generic.List<Member.Base.Api.Models.Serialize.OccurrenceClientSpot.Index> OccurrenceClientSpots { get; set; }
    
        /// <summary>
        /// The property is named NewRoomMap but reads the room_map key. Its type is RoomMap.Index
        /// from a separate namespace.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("room_map")]
        public Member.Base.Api.Models.Serialize.RoomMap.Index NewRoomMap { get; set; }
    }
}
