/*
 * Describes a room layout from JSON: the layout text, row definitions, a colour palette for spot
 * states and the list of spots. Spots reuse the RoomMapSpot model, and each spot's row number
 * links it to the room's rows.
 */
namespace Member.Base.Api.Models.Serialize.RoomMap
{
  using Member.Base.Api.Models.Serialize.RoomMapSpot;
  using Newtonsoft.Json;
  using System;
  using System.Collections.Generic;

  public class Index
  {
    [JsonProperty("id")]
    public long Id { get; set; }

    [JsonProperty("alt_id")]
    public string AltId { get; set; }

    [JsonProperty("title")]
    public string Title { get; set; }

    [JsonProperty("description")]
    public string Description { get; set; }

    [JsonProperty("layout")]
    public string Layout { get; set; }

    [JsonProperty("arc_height")]
    public Int64? ArcHeight { get; set; }

    [JsonProperty("rows")]
    public List<Row> Rows { get; set; }

    /// <summary>
    /// Null when the response has no "colours" object, so readers must handle a missing palette.
    /// </summary>
    [JsonProperty("colours")]
    public ColoursHash Colours { get; set; }

    /// <summary>
    /// Nullable so that a missing key stays null instead of reading as false.
    /// </summary>
    [JsonProperty("disabled")]
    public bool? Disabled { get; set; }

    [JsonProperty("spots")]
    public List<RoomMapSpot.Index> Spots { get; set; }

    /// <summary>
    /// Colour strings for the unavailable, available and selected states, each split into border,
    /// fill and text.
    /// </summary>
    public class ColoursHash
    {
      [JsonProperty("unavailable_border")]
      public string UnavailableBorder { get; set; }

      [JsonProperty("unavailable_fill")]
      public string UnavailableFill { get; set; }

      [JsonProperty("unavailable_text")]
      public string UnavailableText { get; set; }

      [JsonProperty("available_border")]
      public string AvailableBorder { get; set; }

      [JsonProperty("available_fill")]
      public string AvailableFill { get; set; }

      [JsonProperty("available_text")]
      public string AvailableText { get; set; }

      [JsonProperty("selected_border")]
      public string SelectedBorder { get; set; }

      /// <summary>
      /// The C# names SelectFill and SelectText differ from their JSON keys; the "selected_fill"
      /// and "selected_text" attributes decide the mapping.
      /// </summary>
      [JsonProperty("selected_fill")]
      public string SelectFill { get; set; }

      [JsonProperty("selected_text")]
      public string SelectText { get; set; }
    }
  }

  /// <summary>
  /// Holds the left, center and right values for one row. Each is nullable, so a side the server
  /// omits stays null.
  /// </summary>
  public class Row
  {
    [JsonProperty("left")]
    public Int64? Left { get; set; }

    [JsonProperty("center")]
    public Int64? Center { get; set; }

    [JsonProperty("right")]
    public Int64? Right { get; set; }
  }
}
