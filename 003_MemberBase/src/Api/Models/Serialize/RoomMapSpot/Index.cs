/*
 * Describes one spot on a room map by number, side and row, and records whether it is disabled.
 */
namespace Member.Base.Api.Models.Serialize.RoomMapSpot
{
  using Newtonsoft.Json;
  using System;

  public class Index
  {
    [JsonProperty("id")]
    public long Id { get; set; }

    [JsonProperty("number")]
    public Int64 Number { get; set; }

    [JsonProperty("side")]
    public string Side { get; set; }

    [JsonProperty("row")]
    public Int64 Row { get; set; }

    [JsonProperty("disabled")]
    public bool Disabled { get; set; }
  }
}
