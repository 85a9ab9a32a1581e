/*
 * Stores a service's schedule colours in the local SQLite table "ServiceColor" and also
 * deserializes them from JSON.
 */
namespace Member.Base.Api.Models.Serialize.Service
{
  using Newtonsoft.Json;
  using SQLite;
  using System;

  [Table("ServiceColor")]
  public class Color
  {
    /// <summary>
    /// As the primary key, Id must be unique across rows in the table.
    /// </summary>
    [PrimaryKey]
    [JsonProperty("id")]
    public long Id { get; set; }

    [JsonProperty("activity_category_id")]
    public long ActivityCategoryId { get; set; }

    [JsonProperty("schedule_color_header")]
    public String ScheduleColorHeader { get; set; }

    [JsonProperty("schedule_color_header_text")]
    public String ScheduleColorHeaderText { get; set; }

    [JsonProperty("schedule_color_body")]
    public String ScheduleColorBody { get; set; }

    [JsonProperty("schedule_color_body_text")]
    public String ScheduleColorBodyText { get; set; }

    [JsonProperty("use_activity_schedule_colors")]
    public bool UseActivityScheduleColors { get; set; }
  }
}
