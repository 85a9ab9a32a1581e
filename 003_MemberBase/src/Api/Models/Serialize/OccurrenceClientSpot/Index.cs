/*
 * Describes one bookable spot in an occurrence: whether it is disabled or reserved, plus the
 * room-map spot it refers to.
 */
namespace Member.Base.Api.Models.Serialize.OccurrenceClientSpot
{
  using Member.Base.Api.Models.Serialize.RoomMapSpot;
  using Newtonsoft.Json;

  public class Index
  {
    [JsonProperty("id")]
    public long Id { get; set; }

    [JsonProperty("disabled")]
    public bool Disabled { get; set; }

    [JsonProperty("reserved")]
    public bool Reserved { get; set; }

    [JsonProperty("room_map_spot")]
    public RoomMapSpot.Index RoomMapSpot { get; set; }
  }
}
