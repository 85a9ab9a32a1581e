/*
 * Activity category filled from JSON and stored in a SQLite table, with a ShortName derived for
 * compact display.
 */
using Newtonsoft.Json;
using SQLite;
using System;
using System.Linq;

namespace Member.Base.Api.Models.Serialize.ActivityCategory {
  [Table("ActivityCategory_Index")]
  public class Index
  {
    [PrimaryKey]
    [JsonProperty("id")]
    public long Id { get; set; }

    [JsonProperty("name")]
    public string Name { get; set; }

    [JsonProperty("description")]
    public string Description { get; set; }

    [JsonProperty("logo_url")]
    public string LogoUrl { get; set; }

    [JsonProperty("schedule_color_header")]
    public string ScheduleColorHeader { get; set; }
    
    [JsonProperty("schedule_color_header_text")]
    public string ScheduleColorHeaderText { get; set; }
    
    [JsonProperty("schedule_color_body")]
    public string ScheduleColorBody { get; set; }
    
    [JsonProperty("schedule_color_body_text")]
    public string ScheduleColorBodyText { get; set; }
    
    [JsonProperty("use_activity_schedule_colors")]
    public string UseActivityScheduleColors { get; set; }

    /// <summary>
    /// Ignore keeps this computed value out of the SQLite table.
    /// </summary>
    [Ignore]
    public string ShortName
    {
      get
      {
        var name = Name?.Trim();
        if (string.IsNullOrEmpty(name))
          return string.Empty;
        // Names of up to nine characters are uppercased whole; for example, " Yoga " trims to
        // "Yoga" and returns "YOGA".
        if (name.Length <= 9)
          return name.ToUpper();
        // Splits the untrimmed Name, but empty entries are dropped, so extra spaces add no words;
        // for example, "Power Body Pump Class" gives "PBP" from the first three initials.
        var words = Name.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length > 1)
          return new string(words.Take(3).Select(x => char.ToUpper(x[0])).ToArray());
        // For a single long word, up to three capitals are taken; for example, "BodyCombat" gives
        // "BC". One or no capital falls through to the next step.
        var uppercaseChars = name.ToCharArray().Where(char.IsUpper).Take(3).ToArray();
        if (uppercaseChars.Length > 1)
          return new string(uppercaseChars);
        // Otherwise the first character alone is returned with its case unchanged; for example,
        // "stretching" gives "s".
        return name[0].ToString();
      }
    }
  }
}
