/*
 * Holds the same serialized service fields as Index, but without the derived ShortName and Name.
 */
namespace Member.Base.Api.Models.Serialize.Service
{
  using Newtonsoft.Json;
  using System;

  public class Show
  {
    [JsonProperty("id")]
    public Int64 Id { get; set; }

    [JsonProperty("group_size")]
    public Int64 GroupSize { get; set; }

    [JsonProperty("duration_in_hours")]
    public Int64 DurationInHours { get; set; }

    [JsonProperty("duration_in_minutes")]
    public Int64 DurationInMinutes { get; set; }

    [JsonProperty("declaration")]
    public String Declaration { get; set; }

    [JsonProperty("logo_url")]
    public String LogoUrl { get; set; }

    [JsonProperty("service_image_url")]
    public String ServiceImageUrl { get; set; }

    [JsonProperty("video_url")]
    public String VideoUrl { get; set; }

    [JsonProperty("service_title")]
    public String ServiceTitle { get; set; }

    [JsonProperty("starred")]
    public bool Starred { get; set; }
  }
}
