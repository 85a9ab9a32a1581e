namespace Member.Base.Api.Models.Serialize.Service
{
  using Newtonsoft.Json;
  using System;

  /// <summary>
  /// Minimal service record carrying only id, title, description and image.
  /// </summary>
  public class Lookup
  {
    [JsonProperty("id")]
    public Int64 Id { get; set; }

    [JsonProperty("title")]
    public String Title { get; set; }

    [JsonProperty("description")]
    public String Description { get; set; }

    [JsonProperty("image_url")]
    public String ImageUrl { get; set; }
  }
}
